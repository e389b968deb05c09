/*
 * Keeps per-type lists of pre-instantiated, inactive objects and hands them out instead of
 * creating and destroying them. Awake registers the static instance and fills every type once.
 * Instantiate walks a circular cursor to the next free slot, growing the list first when all slots
 * are taken, and Reclaim marks a slot free and deactivates its object. Each prefab needs a
 * PoolObject component, which stores the slot index and type that Reclaim uses to find the slot
 * again.
 */
using UnityEngine;
using System.Collections.Generic;

// container for recycled objects.
public class ObjectPool : MonoBehaviour
{
    public enum ObjType { blockElement, cubeElement, laser, travelFlare, glassExplosion, sparkExplosion }

    static ObjectPool instance;

    //  Important: These arrays must "line up" in terms of type.
    //  these are editable.
    public GameObject[] prefab;
    public string[] names = new string[] { "blockElement", "cubeElement", "laser", "travelFlare", "glassExplosion", "sparkExplosion" };
    public int[] capacity = new int[] { 128, 384, 128, 128, 32, 32 };

    /// <summary>
    /// occupied is the number of taken slots per type, and index is the per-type cursor where the
    /// search for a free slot starts.
    /// </summary>
    int[] occupied;
    int[] index;

    public class ObjectHolder
    {
        public bool taken;
        public GameObject obj;

        public ObjectHolder(GameObject obj)
        {
            this.obj = obj;
            taken = false;
        }
    }

    List<List<ObjectHolder>> objects;

    void Awake()
    {
        instance = this;
        int count = prefab.Length;
        objects = new List<List<ObjectHolder>>();
        for (int i = 0; i < count; i++)
        {
            objects.Add(new List<ObjectHolder>());
        }

        occupied = new int[count];
        index = new int[count];
        for (int i = 0; i < count; i++)
        {
            objects[i] = new List<ObjectHolder>();
            index[i] = occupied[i] = 0;
            Expand((ObjType)i);
        }
    }

    static public GameObject Instantiate(ObjType type)
    {
        if (instance)
        {
            return instance.InstantiateIntern(type);
        }

        return null;
    }

    static public void Reclaim(GameObject obj)
    {
        if (instance)
        {
            instance.ReclaimIntern(obj.GetComponent<PoolObject>());
        }
    }

    GameObject InstantiateIntern(ObjType type)
    {
        int i = (int)type;
        List<ObjectHolder> array = objects[i];
        // When every slot is taken the search below would loop forever, so the list grows first;
        // for example, 128 taken of 128 grows the list to 256.
        if (occupied[i] == array.Capacity)
        {
            Expand(type);
        }

        // The cursor stays where the last object was handed out, so the next search starts from
        // there and wraps around the list.
        while (array[index[i]].taken)
        {
            index[i] = (index[i] + 1) % array.Capacity;
        }

        array[index[i]].taken = true;
        occupied[i]++;
        GameObject obj = array[index[i]].obj;
        obj.SetActiveRecursively(true);

        return obj;
    }

    void Expand(ObjType type)
    {
        int index = (int)type;
        int oldCapacity = objects[index].Capacity;
        Debug.Log("Expanding Object pool for " + type.ToString() + " New capacity: " + (objects[index].Capacity + capacity[index]));
        objects[index].Capacity = objects[index].Capacity + capacity[index];
        // New slots are appended after the old ones, so each poolIndex equals the object's
        // position in the list.
        for (int i = 0; i < capacity[index]; i++)
        {
            objects[index].Add(new ObjectHolder((GameObject)Object.Instantiate(prefab[index])));
            GameObject obj = objects[index][oldCapacity + i].obj;
            obj.SetActiveRecursively(false);
            PoolObject poolObj = obj.GetComponent<PoolObject>();
            poolObj.poolIndex = oldCapacity + i;
            poolObj.type = type;
        }
    }

    void ReclaimIntern(PoolObject obj)
    {
        int i = (int)obj.type;
        // Reclaiming an object that is already free does nothing, which keeps occupied from being
        // decremented twice.
        if (objects[i][obj.poolIndex].taken)
        {
            objects[i][obj.poolIndex].taken = false;
            occupied[i]--;
            objects[i][obj.poolIndex].obj.SetActiveRecursively(false);
        }
    }
}
