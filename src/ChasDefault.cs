using UnityEngine;

/// <summary>
/// Holds Inspector references for a character: model, selection rings, rigidbody, colliders, finger
/// touch transforms, magic components, auto-offset trigger and two audio sources.
/// </summary>
public class ChasDefault : MonoBehaviour
{
    public Transform targetModel;
    public SelectRing greenRingPrefab;
    public SelectRing redRingPrefab;
    public Rigidbody charaRigid;
    public SphereCollider autoOffsetCollider;
    public SphereCollider colliderWithWall;
    public BoxCollider fingerCollider;
    public Transform fingerColliderTrans;
    public Transform SpherefingerColliderTrans;
    public MagicPlayer magicPlayer;
    public MagicColliderReciever magicColliderReciever;
    public ChaColliderAutoOffset autoOffsetTrigger;
    public AudioSource chaAudioSource;
    public AudioSource atkAudioSource;//用於專門播放小怪攻擊音效 不會被技能、特效、台詞音效蓋到
}
