using System.Collections;
using UnityEngine;

/// <summary>
/// Normal-attack effect of a character (a slash, an arrow, a heal light), created hidden from its
/// prefab. Play flies it from the attacker to the target at flySpeed; a ranged or priest attack
/// lands when it stops playing.
/// </summary>
public class AtkEffectBase : MonoBehaviour
{
    public float flySpeed = 20f;

    bool bIsPlaying = false;

    public bool IsPlaying()
    {
        return bIsPlaying;
    }

    public void Play(CharaControl attacker, IChaControl target)
    {
        StopAllCoroutines();
        gameObject.SetActive(true);
        transform.position = attacker.MyTrans.position;
        bIsPlaying = true;
        StartCoroutine(Fly(target));
    }

    IEnumerator Fly(IChaControl target)
    {
        while (target != null && !target.IsDead)
        {
            Vector3 toTarget = target.CurChaPos - transform.position;
            float step = flySpeed * Time.deltaTime;
            if (toTarget.magnitude <= step)
                break;
            transform.position += toTarget.normalized * step;
            yield return 0;
        }
        Hide();
    }

    public void Hide()
    {
        bIsPlaying = false;
        gameObject.SetActive(false);
    }

    public void Dispose()
    {
        bIsPlaying = false;
        Destroy(gameObject);
    }
}
