/*
 * Removes its object a set number of seconds after each enable, either returning it to ObjectPool
 * or destroying it.
 */
using UnityEngine;
using System.Collections;

public class DestroyTimeout : MonoBehaviour {
    public float seconds;
    public bool onlyReclaim;

    void OnEnable() {
        StartCoroutine (Timer());
    }

    IEnumerator Timer() {
        yield return new WaitForSeconds (seconds);
        if (onlyReclaim) {
            ObjectPool.Reclaim (gameObject);
        } else {
            Destroy (gameObject);
        }
    }
}
