/*
 * In Awake, optionally sets position, rotation and scale to random values drawn per axis between
 * the configured min and max. It then resyncs a LoopedMovement on the same object so that movement
 * starts from the new transform.
 */
using UnityEngine;

public class RandomTransform : MonoBehaviour
{
    public bool initPos;
    public bool initRot;
    public bool initScale;

    public float minPosX;
    public float maxPosX;

    public float minPosY;
    public float maxPosY;

    public float minPosZ;
    public float maxPosZ;


    public float minRotX;
    public float maxRotX;

    public float minRotY;
    public float maxRotY;

    public float minRotZ;
    public float maxRotZ;


    public float minScaleX;
    public float maxScaleX;

    public float minScaleY;
    public float maxScaleY;

    public float minScaleZ;
    public float maxScaleZ;

    void Awake()
    {
        if (initPos)
        {
            // Position and rotation are set in world space, while scale is set locally.
            transform.position = new Vector3(Random.Range(minPosX, maxPosX),
                                            Random.Range(minPosY, maxPosY),
                                            Random.Range(minPosZ, maxPosZ));
        }

        if (initRot)
        {
            transform.eulerAngles = new Vector3(Random.Range(minRotX, maxRotX),
                                                Random.Range(minRotY, maxRotY),
                                                Random.Range(minRotZ, maxRotZ));
        }

        if (initScale)
        {
            transform.localScale = new Vector3(Random.Range(minScaleX, maxScaleX),
                                                Random.Range(minScaleY, maxScaleY),
                                                Random.Range(minScaleZ, maxScaleZ));
        }

        // Unity does not order Awake between components. If LoopedMovement woke first, it would
        // hold the old transform and write it back on its first Update.
        LoopedMovement looped = GetComponent<LoopedMovement>();
        if (looped)
        {
            looped.FetchTransform();
        }
    }
}
