/*
 * A BepInEx plugin that makes the game treat batflies (`CreatureTemplate.Type.Fly`) as objects
 * that can be stored in a shelter. Awake hooks mod initialisation, and `Init` then installs the
 * runtime and IL hooks once. It also fills `savedCreatures`, which every injected check reads.
 * Three IL hooks find where a method reads `CreatureTemplate.quantified` and AND that value with
 * "the entity is not a saved creature". Another hook gives dead flies a surface friction.
 */
using System;
using System.Collections.Generic;
using Mono.Cecil.Cil;
using BepInEx;
using MonoMod.Cil;
using RWCustom;
using UnityEngine;


namespace BatflyStorage
{
    [BepInPlugin("NORVIDOR.BatflyStorage", "BatflyStorage", "1.0")]
    public class BatflyStorage : BaseUnityPlugin
    {
        public void Awake()
        {
            // Hook installation waits until the game's own mod initialisation runs.
            On.RainWorld.OnModsInit += Init;
        }

        /// <summary>
        /// Keeps a repeated `OnModsInit` call from registering every hook a second time.
        /// </summary>
        private static bool initiated;

        /// <summary>
        /// Read by the injected delegates when the patched methods execute, so it must be assigned
        /// before those methods run.
        /// </summary>
        public static List<CreatureTemplate.Type> savedCreatures;
        private static void Init(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            orig(self);

            if (!initiated)
            {
                initiated = true;
                // The hooks are registered here, but the delegates only read `savedCreatures` when
                // the game calls the patched methods, after the assignment below.
                OnEnable();
            }



            //add a new creature to not delete
            savedCreatures = new List<CreatureTemplate.Type>();
            savedCreatures.Add(CreatureTemplate.Type.Fly);


           
        }



        private static void OnEnable()
        {
            // Dead batflies get a surface friction of 0.3
            On.Fly.ctor += Fly_Ctor;


            // Saved creatures are not treated as quantified by the map item markers and the shelter item markers
            IL.HUD.Map.ItemMarker.ItemMakerData.DataFromAbstractPhysical += ItemMakerData_DataFromAbstractPhysical;
            IL.HUD.Map.ShelterMarker.ItemInShelterMarker.ItemInShelterData.DataFromAbstractPhysical += ItemInShelterMarkerData_DataFromAbstractPhysical;


            // Adapt RegionState.AdaptRegionStateToWorld to check if the object is a saved creature in a shelter aswell => move on.
            IL.RegionState.AdaptRegionStateToWorld += RegionState_AdaptRegionStateToWorld;

        }

        
        // Crit is one of the saved creatures
        private static bool SaveThisCreature(AbstractCreature crit)
        {
            // Throws if called before `Init` has assigned `savedCreatures`.
            return savedCreatures.Contains(crit.creatureTemplate.type);
        }
        //=============FIXES FOR NREs=========================================

        private static void Fly_Ctor(On.Fly.orig_ctor orig, Fly self, AbstractCreature abstractCreature, World world)
        {
            orig(self, abstractCreature, world);
            // Only flies that are already dead when constructed get the 0.3 friction.
            if (self.dead) self.surfaceFriction = 0.3f;
        }

        private static void ItemMakerData_DataFromAbstractPhysical(ILContext il)
        {
            try
            {
                var c = new ILCursor(il);
                // If this instruction pattern is not found, `GotoNext` throws, and the catch logs
                // the error and leaves the method unpatched.
                c.GotoNext(MoveType.After,
                    x => x.MatchLdarg(0),
                    x => x.MatchIsinst("AbstractCreature"),
                    x => x.MatchLdfld(typeof(AbstractCreature).GetField("creatureTemplate")),
                    x => x.MatchLdfld(typeof(CreatureTemplate).GetField("quantified")));

                    // Branches that targeted the next instruction now land on the emitted code, so
                    // every path runs the extra check.
                    c.MoveAfterLabels();
                    c.Emit(OpCodes.Ldarg, 0);
                    c.EmitDelegate<Func<bool, AbstractWorldEntity, bool>>((original, crit) =>
                    {
                        // A Fly creature with `quantified` true yields false. A non-creature
                        // object keeps the original value.
                        return original && ((!(crit is AbstractCreature)) || !savedCreatures.Contains((crit as AbstractCreature).creatureTemplate.type));
                    });
                            
               }
                catch (Exception ex)
                {
                   Debug.Log(ex);
                }


        }

        private static void ItemInShelterMarkerData_DataFromAbstractPhysical(ILContext il)
        {
            try
            {
                var c = new ILCursor(il);
                c.GotoNext(MoveType.After,
                x => x.MatchLdarg(0),
                    x => x.MatchIsinst("AbstractCreature"),
                    x => x.MatchLdfld(typeof(AbstractCreature).GetField("creatureTemplate")),
                    x => x.MatchLdfld(typeof(CreatureTemplate).GetField("quantified")));

                c.MoveAfterLabels();
                // Argument 0 is the entity that the matched sequence type-tests.
                c.Emit(OpCodes.Ldarg, 0);
                c.EmitDelegate<Func<bool, AbstractWorldEntity, bool>>((original, crit) =>
                {
                    return original && ((!(crit is AbstractCreature)) || !savedCreatures.Contains((crit as AbstractCreature).creatureTemplate.type));
                });
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        // Add an additional check for if the object is a saved creature in a shelter => false
        private static void RegionState_AdaptRegionStateToWorld(ILContext il)
        {
            try
            {
                var c = new ILCursor(il);
                c.GotoNext(MoveType.After,
                x => x.MatchLdloc(14),
                    x => x.MatchIsinst("AbstractCreature"),
                    x => x.MatchBrfalse(out _),
                    x => x.MatchLdloc(14),
                    x => x.MatchIsinst("AbstractCreature"),
                    x => x.MatchLdfld(typeof(AbstractCreature).GetField("creatureTemplate")),
                    x => x.MatchLdfld(typeof(CreatureTemplate).GetField("quantified")));

                c.MoveAfterLabels();
                // Local 14 is the entity that the matched sequence casts to `AbstractCreature`.
                c.Emit(OpCodes.Ldloc, 14);
                c.EmitDelegate<Func<bool, AbstractWorldEntity, bool>>((original, crit) =>
                {
                    // A Fly in a shelter room turns true into false. The same Fly outside a
                    // shelter, or with a null Room, keeps the original value.
                    return original && ((!(crit.Room != null && crit.Room.shelter))|| ((!(crit is AbstractCreature)) || !savedCreatures.Contains((crit as AbstractCreature).creatureTemplate.type)));
                });
            }
            catch (Exception ex)
            {
                // On a failed match the method keeps its unpatched behaviour.
                Debug.Log(ex);
            }
        }

    }
}
