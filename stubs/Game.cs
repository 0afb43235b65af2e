// Stand-in for the game: what the plugin hooks, each a plain version of its job.
using System.Collections.Generic;

public class World
{
}

public class AbstractRoom
{
    public bool shelter;
}

public class AbstractWorldEntity
{
    public AbstractRoom Room;
}

public class AbstractCreature : AbstractWorldEntity
{
    public CreatureTemplate creatureTemplate;
    public bool dead;
}

public class CreatureTemplate
{
    public enum Type
    {
        Fly,
        Beetle
    }

    public Type type;
    public bool quantified;
}

public class RainWorld
{
    public void OnModsInit()
    {
        On.RainWorld.Call(self => UnityEngine.Debug.Log("RainWorld.OnModsInit"), this);
    }
}

public class Fly
{
    public bool dead;
    public float surfaceFriction = 0.5f;

    public Fly(AbstractCreature abstractCreature, World world)
    {
        On.Fly.Call((self, creature, inWorld) => self.dead = creature.dead, this, abstractCreature, world);
    }
}

public class RegionState
{
    public List<AbstractWorldEntity> savedObjects = new List<AbstractWorldEntity>();

    // Saves all but quantified creatures; the unused locals put the object in local 14.
    public void AdaptRegionStateToWorld(List<AbstractWorldEntity> objects)
    {
        int l0, l1, l2, l3, l4, l5, l6, l7, l8, l9, l10, l11, l12;
        for (int i = 0; i < objects.Count; i++)
        {
            AbstractWorldEntity obj = objects[i];
            if (!(obj is AbstractCreature && (obj as AbstractCreature).creatureTemplate.quantified))
            {
                savedObjects.Add(obj);
            }
        }
    }
}

namespace HUD.Map.ItemMarker
{
    public class ItemMakerData
    {
        public bool quantified;

        public static ItemMakerData DataFromAbstractPhysical(AbstractWorldEntity obj)
        {
            return new ItemMakerData { quantified = obj is AbstractCreature && (obj as AbstractCreature).creatureTemplate.quantified };
        }
    }
}

namespace HUD.Map.ShelterMarker.ItemInShelterMarker
{
    public class ItemInShelterData
    {
        public bool quantified;

        public static ItemInShelterData DataFromAbstractPhysical(AbstractWorldEntity obj)
        {
            return new ItemInShelterData { quantified = obj is AbstractCreature && (obj as AbstractCreature).creatureTemplate.quantified };
        }
    }
}
