using System.Collections.Generic;
using HUD.Map.ItemMarker;
using HUD.Map.ShelterMarker.ItemInShelterMarker;
using Xunit;
using Type = CreatureTemplate.Type;

public class BatflyStorageTests
{
    // Starts the plugin once, as the mod loader and the game do.
    static BatflyStorageTests()
    {
        new BatflyStorage.BatflyStorage().Awake();
        new RainWorld().OnModsInit();
    }

    static AbstractCreature Creature(Type type, bool dead = false, bool shelter = false)
    {
        var template = new CreatureTemplate { type = type, quantified = true };
        return new AbstractCreature { creatureTemplate = template, dead = dead, Room = new AbstractRoom { shelter = shelter } };
    }

    [Fact]
    public void StartUpSavesFliesAndHooksOnce()
    {
        // A second mod init must not add the fly again.
        new RainWorld().OnModsInit();
        Assert.Equal(new[] { Type.Fly }, BatflyStorage.BatflyStorage.savedCreatures);
    }

    [Fact]
    public void DeadFlyGetsLowerFriction()
    {
        Assert.Equal(0.3f, new Fly(Creature(Type.Fly, dead: true), new World()).surfaceFriction);
        // A living fly keeps the stub's default of 0.5.
        Assert.NotEqual(0.3f, new Fly(Creature(Type.Fly), new World()).surfaceFriction);
    }

    [Fact]
    public void MapMarkerTreatsFliesOneByOne()
    {
        Assert.False(ItemMakerData.DataFromAbstractPhysical(Creature(Type.Fly)).quantified);
        Assert.True(ItemMakerData.DataFromAbstractPhysical(Creature(Type.Beetle)).quantified);
        Assert.False(ItemMakerData.DataFromAbstractPhysical(new AbstractWorldEntity()).quantified);
    }

    [Fact]
    public void ShelterMarkerTreatsFliesOneByOne()
    {
        Assert.False(ItemInShelterData.DataFromAbstractPhysical(Creature(Type.Fly)).quantified);
        Assert.True(ItemInShelterData.DataFromAbstractPhysical(Creature(Type.Beetle)).quantified);
        Assert.False(ItemInShelterData.DataFromAbstractPhysical(new AbstractWorldEntity()).quantified);
    }

    [Fact]
    public void RegionStateSavesOnlyFliesInShelters()
    {
        var saved = Creature(Type.Fly, shelter: true);
        var noRoom = Creature(Type.Fly);
        // A fly with no room must be skipped rather than throw.
        noRoom.Room = null;
        var regionState = new RegionState();
        // The beetle is quantified, so it stays unsaved, as any quantified creature does in the
        // stub.
        regionState.AdaptRegionStateToWorld(new List<AbstractWorldEntity> { saved, Creature(Type.Fly), noRoom, Creature(Type.Beetle, shelter: true) });
        Assert.Equal(new[] { saved }, regionState.savedObjects);
    }
}
