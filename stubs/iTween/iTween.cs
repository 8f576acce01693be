// Stand-in for iTween: builds the argument table and moves nothing.
using System.Collections;
using UnityEngine;

public class iTween
{
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ShakePosition(GameObject target, Hashtable args)
    {
    }

    public static void Stop(GameObject target)
    {
    }
}
