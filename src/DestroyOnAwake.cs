/*
 * Destroys its own game object delayTime seconds after the component awakes.
 */
using UnityEngine;

public class DestroyOnAwake : MonoBehaviour 
{
    public float delayTime;

    void Awake()
    {
        Destroy(this.gameObject, delayTime);
    }
}
