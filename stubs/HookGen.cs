// Stand-in for HookGen's hooks: On.* events get the game's body as orig, IL.* events patch
// the game's method with a Harmony transpiler that runs the manipulator.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using MonoMod.Cil;

namespace On
{
    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static event hook_OnModsInit OnModsInit;

        /// <summary>
        /// Each handler gets the same orig, so two hooks run the game's body twice, unlike HookGen,
        /// which chains them.
        /// </summary>
        internal static void Call(orig_OnModsInit orig, global::RainWorld self)
        {
            (OnModsInit ?? ((body, world) => body(world)))(orig, self);
        }
    }

    public static class Fly
    {
        public delegate void orig_ctor(global::Fly self, AbstractCreature abstractCreature, World world);
        public delegate void hook_ctor(orig_ctor orig, global::Fly self, AbstractCreature abstractCreature, World world);
        public static event hook_ctor ctor;

        internal static void Call(orig_ctor orig, global::Fly self, AbstractCreature abstractCreature, World world)
        {
            (ctor ?? ((body, fly, creature, inWorld) => body(fly, creature, inWorld)))(orig, self, abstractCreature, world);
        }
    }
}

namespace IL
{
    static class Hooks
    {
        static readonly Dictionary<MethodBase, ILContext.Manipulator> manipulators = new Dictionary<MethodBase, ILContext.Manipulator>();

        public static void Add(Type type, string method, ILContext.Manipulator manipulator)
        {
            var original = type.GetMethod(method);
            // A second IL hook on one method throws here on the duplicate key, and removing a hook
            // throws, unlike HookGen, which supports both.
            manipulators.Add(original, manipulator);
            new Harmony("HookGen").Patch(original, transpiler: new HarmonyMethod(typeof(Hooks), nameof(Transpiler)));
        }

        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions, MethodBase original)
        {
            var il = new ILContext { Instrs = instructions.ToList() };
            manipulators[original](il);
            return il.Instrs;
        }
    }

    public static class RegionState
    {
        public static event ILContext.Manipulator AdaptRegionStateToWorld
        {
            add => Hooks.Add(typeof(global::RegionState), "AdaptRegionStateToWorld", value);
            remove => throw new NotSupportedException();
        }
    }
}

namespace IL.HUD.Map.ItemMarker
{
    public static class ItemMakerData
    {
        public static event ILContext.Manipulator DataFromAbstractPhysical
        {
            add => Hooks.Add(typeof(global::HUD.Map.ItemMarker.ItemMakerData), "DataFromAbstractPhysical", value);
            remove => throw new NotSupportedException();
        }
    }
}

namespace IL.HUD.Map.ShelterMarker.ItemInShelterMarker
{
    public static class ItemInShelterData
    {
        public static event ILContext.Manipulator DataFromAbstractPhysical
        {
            add => Hooks.Add(typeof(global::HUD.Map.ShelterMarker.ItemInShelterMarker.ItemInShelterData), "DataFromAbstractPhysical", value);
            remove => throw new NotSupportedException();
        }
    }
}
