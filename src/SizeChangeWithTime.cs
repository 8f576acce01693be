/*
 * A coroutine scales myTrans, which must be set first, from its current scale to a uniform
 * targetSize and back. Each half takes the ring's sizeChangeTime.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Grows a transform from its scale to targetSize and back over sizeChangeTime each way.
/// </summary>
public class SizeChangeWithTime
{
    public Transform myTrans;

    public IEnumerator ChangeSizePingPong(SelectRing ring, float targetSize)
    {
        Vector3 startScale = myTrans.localScale;
        Vector3 targetScale = Vector3.one * targetSize;
        // A zero or negative time falls back to 0.1 seconds, which also keeps t / changeTime from
        // dividing by zero.
        float changeTime = ring.sizeChangeTime > 0 ? ring.sizeChangeTime : 0.1f;

        for (float t = 0; t < changeTime; t += Time.deltaTime)
        {
            myTrans.localScale = Vector3.Lerp(startScale, targetScale, t / changeTime);
            yield return 0;
        }
        for (float t = 0; t < changeTime; t += Time.deltaTime)
        {
            myTrans.localScale = Vector3.Lerp(targetScale, startScale, t / changeTime);
            yield return 0;
        }
        // The loops stop short of t = changeTime, so this snaps the transform back exactly to its
        // starting scale.
        myTrans.localScale = startScale;
    }
}
