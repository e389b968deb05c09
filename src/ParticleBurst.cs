/*
 * On start, emits three bursts of ten particles: two units above the origin, six units above it,
 * and three units to its right. Each particle gets a random velocity with components between 0 and
 * 10, size 0.5, energy 10 and white colour.
 */
using UnityEngine;
using System.Collections;

public class ParticleBurst : MonoBehaviour
{
    System.Collections.IEnumerator Start()
    {
        // The transform is moved to each burst point before emitting there.
        transform.position = Vector3.up * 2;
        for (int i = 0; i < 10; i++)
        {
            particleEmitter.Emit(Vector3.up * 2, new Vector3(Random.Range(0f, 10), Random.Range(0f, 10), Random.Range(0f, 10)), 0.5f, 10, Color.white);
        }

        transform.position = Vector3.up * 6;
        for (int i = 0; i < 10; i++)
        {
            particleEmitter.Emit(Vector3.up * 6, 
                                new Vector3( Random.Range(0f, 10), Random.Range(0f, 10), Random.Range(0f, 10)), 
                                0.5f, 
                                10, 
                                Color.white);
        }

        transform.position = Vector3.right * 3;
        for (int i = 0; i < 10; i++)
        {
            particleEmitter.Emit(Vector3.right * 3,
                                new Vector3(Random.Range(0f, 10), Random.Range(0f, 10), Random.Range(0f, 10)),
                                0.5f,
                                10,
                                Color.white);
        }

        yield return new WaitForSeconds(2);
    }

}
