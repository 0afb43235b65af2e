// The start: plays the mod loader and the game. Each argument is a creature: Type[:dead][:shelter].
using System;
using System.Collections.Generic;
using System.Linq;

// The plugin starts before the game's mod init, the same order the tests use.
new BatflyStorage.BatflyStorage().Awake();
new RainWorld().OnModsInit();

var creatures = new List<AbstractWorldEntity>();
foreach (var arg in args)
{
    var parts = arg.Split(':');
    // Every template starts quantified, so any false marker value printed comes from the plugin.
    var template = new CreatureTemplate { type = Enum.Parse<CreatureTemplate.Type>(parts[0]), quantified = true };
    // Contains checks every segment, the type included, so the flags may come in any order, as in
    // Fly:shelter:dead.
    var creature = new AbstractCreature { creatureTemplate = template, dead = parts.Contains("dead"), Room = new AbstractRoom { shelter = parts.Contains("shelter") } };
    creatures.Add(creature);
    Console.WriteLine($"{arg}: map marker quantified {HUD.Map.ItemMarker.ItemMakerData.DataFromAbstractPhysical(creature).quantified}, "
        + $"shelter marker quantified {HUD.Map.ShelterMarker.ItemInShelterMarker.ItemInShelterData.DataFromAbstractPhysical(creature).quantified}"
        + (template.type == CreatureTemplate.Type.Fly ? $", friction {new Fly(creature, new World()).surfaceFriction}" : ""));
}

var regionState = new RegionState();
regionState.AdaptRegionStateToWorld(creatures);
// IndexOf finds each saved object by reference, which maps it back to the argument that made it.
Console.WriteLine("saved: " + string.Join(" ", regionState.savedObjects.Select(o => args[creatures.IndexOf(o)])));
