/*
 * Keeps each block resting on this floor once. RemoveFloor tells every one of them through
 * FloorNotify and then destroys the floor.
 */
using UnityEngine;
using System.Collections.Generic;

public class Floor : MonoBehaviour {
    private List<BlockElement> notifylist;

    public void Awake(){
        notifylist = new List<BlockElement> ();
    }

    public void NotifyMe(BlockElement obj){
        if(!notifylist.Contains(obj))
            notifylist.Add(obj);
    }

    public void RemoveNotify(BlockElement obj){
        notifylist.Remove(obj);
    }

    public void RemoveFloor(){
        // Walking a copy keeps the loop valid if FloorNotify calls RemoveNotify.
        List<BlockElement> tmp = new List<BlockElement> (notifylist);
        foreach (BlockElement b in tmp) {
            b.FloorNotify ();
        }
        notifylist.Clear ();
        Destroy (gameObject);
    }
}
