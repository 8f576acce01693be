/*
 * Schedules destroying or hiding its game object after a delay; a counter lets only the latest
 * hide timer take effect.
 */
using UnityEngine;
using System.Collections;

public class DestroyWhenSet : MonoBehaviour 
{
    int disableCount = 0;

    //SetActive(true)會時呼叫，傳進Timer秒數，
    //Timer秒數到會執行Destroy()
    public void SetTimer(float time)
    {
        Destroy(gameObject, time);
    }

    //SetActive(false)時呼叫，可以傳進指定秒數時SetActive(false)此物件
    public IEnumerator SetDisableTimer(float time)
    {
        disableCount++;
        // Snapshot of the counter: a later call raises disableCount, so this earlier timer ends
        // without hiding the object.
        int Count = disableCount;

        yield return new WaitForSeconds(time);
        if (Count == disableCount)
        {
            gameObject.SetActive(false);
        }
    }
}
