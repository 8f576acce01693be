/*
 * Pools HP bar objects with the base recycler's behaviour unchanged.
 */
using UnityEngine;

public class HPBarRecycler : ObjectRecycler
{
    public HPBarRecycler(GameObject go, GameObject parentObj, int totalObjectsAtStart) : base(go, parentObj, totalObjectsAtStart)
    {}

}
