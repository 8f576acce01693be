/*
 * Wraps one GameObject or an array of them and deactivates every one when constructed. The
 * constructors with a clone flag can wrap Instantiate copies instead of the originals. Dispose
 * destroys only objects this pack copied itself; for borrowed objects it just drops the
 * references.
 */
using UnityEngine;
using System;

public class ModelDummyPack : IDisposable {

    /// <summary>
    /// Set only by the cloning constructors; Dispose uses it to decide whether the objects belong
    /// to this pack.
    /// </summary>
    public bool cloned;
    public GameObject[] objs = new GameObject[0];


    public ModelDummyPack(GameObject _obj)
    {
        objs = new GameObject[] { _obj };
        objs[0].SetActive(false);
    }
    public ModelDummyPack(GameObject[] _objs)
    {
        objs = _objs;

        for (int i = 0; i < objs.Length; i++)
        {
            objs[i].SetActive(false);
        }

    }

    public ModelDummyPack(GameObject _obj, bool _clone)
    {
        if (_clone == true)
        {
            cloned = true;
            objs = new GameObject[] { (GameObject)GameObject.Instantiate(_obj) };
        }
        else
        {
            objs = new GameObject[] { _obj };
        }
        objs[0].SetActive(false);
    }
    public ModelDummyPack(GameObject[] _objs, bool _clone)
    {
        if (_clone == true)
        {
            cloned = true;
            // Copies keep the same order as the source array.
            objs = new GameObject[_objs.Length];
            for (int i = 0; i < _objs.Length; i++)
            {
                objs[i] = (GameObject)GameObject.Instantiate(_objs[i]);
                objs[i].SetActive(false);
            }
        }
        else
        {
            objs = _objs;

            for (int i = 0; i < objs.Length; i++)
            {
                objs[i].SetActive(false);
            }
        }
    }



    public void Dispose()
    {
        if (cloned == true)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                if (objs[i] != null)
                {
                    GameObject.Destroy(objs[i]);
                }
            }
        }
        else
        {
            // The borrowed objects are not destroyed and stay inactive.
            objs = new GameObject[0];
        }
    }

}
