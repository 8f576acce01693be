/*
 * Pushes this character away from any other character whose collider stays in trigger contact, but
 * only while it attacks and its performer reports no move in progress.
 */
using UnityEngine;

public class ChaColliderAutoOffset:MonoBehaviour
{
    public CharaControl cha;
    void OnTriggerStay(Collider other)
    {
        ChaColliderAutoOffset col= other.GetComponent<ChaColliderAutoOffset>();
        if (col!=null&&CanOffset())
        {
            MoveTo(cha.MyTrans.position -col.cha.MyTrans.position);
        }
    }

    public bool CanOffset()
    {
        if (cha.ActionNow == ChaAction.Attack)
        {
            if ( cha.Performer.IsPerformingMove())
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public void MoveTo(Vector3 direction)
    {
        // Normalizing fixes the push at one unit per second whatever the distance; identical
        // positions give a zero vector and no push.
        cha.MyTrans.position += direction.normalized* Time.deltaTime;
        cha.MyTrans.position=new Vector3(cha.MyTrans.position.x,0.05f,cha.MyTrans.position.z);
    }
}
