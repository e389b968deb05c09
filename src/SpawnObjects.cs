/*
 * Spawns sixty copies of obj once at start, spreading them upward.
 */
using UnityEngine;

public class SpawnObjects : MonoBehaviour
{
    public GameObject obj;

    public float interval;

    public int xmin;
    public int xmax;

    public int ymin;
    public int ymax;

    public int zmin;
    public int zmax;


	void Start ()
    {
        for (int i = 0; i < 60; i++)
        {
            // x cycles through (i*3)%20 minus 10, so i = 7 gives -9; the y range rises four units
            // per copy.
            Instantiate(obj,new Vector3(-10 + i * 3 % 20,Random.Range(ymin + i * 4,ymax + i * 4),Random.Range(zmin,zmax)),Quaternion.identity);
        }
	}	
}
