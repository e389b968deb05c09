/*
 * Filled in by ObjectPool when it creates the instance; Reclaim reads both fields.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour
{
    public int poolIndex;
    public ObjectPool.ObjType type;
}
