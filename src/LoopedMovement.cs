/*
 * Moves and spins the object at constant per-second speeds, wrapping each position axis between
 * its min and max bounds. Position and rotation live in private accumulators that are seeded from
 * the transform in Awake, or again whenever FetchTransform is called. Update advances the
 * accumulators and writes them back every frame.
 */
using UnityEngine ;

public class LoopedMovement : MonoBehaviour
{
    public float xSpeed ;
    public float ySpeed ;
    public float zSpeed ;
    public float rotxSpeed ;
    public float rotySpeed ;
    public float rotzSpeed ;

    public int minX ;
    public int maxX ;

    public int minY ;
    public int maxY ;

    public int minZ ;
    public int maxZ ;


    float x ;
    float y ;
    float z ;

    float rotx ;
    float roty ;
    float rotz ;
    
    void Awake ()
    {
        FetchTransform () ;
    }

    public void FetchTransform ()
    {
        x = transform.position.x ;
        y = transform.position.y ;
        z = transform.position.z ;

        rotx = transform.eulerAngles.x ;
        roty = transform.eulerAngles.y ;
        rotz = transform.eulerAngles.z ;
    }

    void Update ()
    {
        x += xSpeed * Time.deltaTime ;
        y += ySpeed * Time.deltaTime ;
        z += zSpeed * Time.deltaTime ;

        rotx += rotxSpeed * Time.deltaTime ;
        roty += rotySpeed * Time.deltaTime ;
        rotz += rotzSpeed * Time.deltaTime ;

        // An axis wraps only when its bounds differ; for example, with minX -5 and maxX 5, x
        // reaching 5.2 jumps to -5. With equal bounds the axis follows the transform and its speed
        // is ignored.
        if (maxX - minX != 0) {
            if (x > maxX)
                x = minX ;

            if (x < minX)
                x = maxX ;
        }
        else
            x = transform.position.x ;

        if (maxY - minY != 0) {
            if (y > maxY)
                y = minY ;

            if (y < minY)
                y = maxY ;
        }
        else
            y = transform.position.y ;

        if (maxZ - minZ != 0) {
            if (z > maxZ)
                z = minZ ;

            if (z < minZ)
                z = maxZ ;
        }
        else
            z = transform.position.z ;

        transform.position = new Vector3 (x, y, z) ;
        // Rotation accumulates without any wrapping.
        transform.eulerAngles = new Vector3 (rotx, roty, rotz) ;
    }
}
