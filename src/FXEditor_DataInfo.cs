/*
 * Keeps an object pool for effect prefabs and the serializable data shapes used by the effect
 * editor. PoolManager holds up to 64 ObjectCache slots, each of which creates a fixed number of
 * inactive copies of one prefab up front. Spawn reactivates the next inactive copy of a registered
 * prefab or instantiates a new object, and the static Destroy deactivates pooled copies instead of
 * destroying them. The Json and U-prefixed classes store magic-effect, clip and compose settings
 * in plain serializable types such as doubles, UKey arrays and UVector. The Internal classes carry
 * the same settings as Unity types plus runtime state, and their clear methods tear down a clip's
 * spawned objects in one of three ways chosen by deleteMethod.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class PoolManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy and DestroyPoolManager. Every static method checks it
    /// before using it.
    /// </summary>
    static PoolManager instance;

    /// <summary>
    /// Slots are filled in order from index 0, with cacheObjectIndex as the next free one.
    /// Registrations are never removed, so a slot is never reused.
    /// </summary>
    public ObjectCache[] caches = new ObjectCache[64];
    /// <summary>
    /// Maps a prefab name to its slot. Add fills and checks it, but Spawn finds caches by prefab
    /// reference instead.
    /// </summary>
    public Dictionary<string, int> objLookup = new Dictionary<string, int>(64);
    /// <summary>
    /// Keys are pooled copies handed out by Spawn: true while spawned, false after Destroy returned
    /// them. Keys are never removed, so Destroy treats such an object as pooled from then on.
    /// </summary>
    public Hashtable activeCachedObjects = new Hashtable(512);
    
    int cacheObjectIndex = 0;

    public static void Initialize()
    {
        if (instance == null)
        {
            // AddComponent runs Awake, which already assigns instance; the assignment below sets
            // the same value.
            GameObject poolManager = new GameObject("_PoolManager");
            instance = poolManager.AddComponent<PoolManager>();
        }
    }


    public static void DestroyPoolManager()
    {

        if (instance != null)
        {
            // Destroying the host runs OnDestroy, which also destroys every cached copy.
            Destroy(instance.gameObject);
            instance = null;
        }

    }

    void Awake()
    {
        // Overwrites unconditionally, so a second PoolManager becomes the active one.
        instance = this;
    }

    void OnDestroy()
    {
        // Destroys every pooled copy, including copies that are currently spawned.
        for (int i = 0; i < caches.Length; i++)
        {
            if (caches[i] != null)
                caches[i].DestroyObjects();
        }
        // Only clears the handle if no newer PoolManager has replaced it.
        if (instance == this)
            instance = null;
    }

    static public void AddToPool(GameObject _prefab, int _cacheSize)
    {
        if (!instance)
        {
            Debug.LogWarning("PoolManager hasn't been initialized!!");
            return;
        }
        instance.Add(_prefab, _cacheSize);
    }

    void Add(GameObject _prefab, int _cacheSize)
    {
        // Once 64 prefabs are registered, further registrations are dropped with a warning.
        if (cacheObjectIndex >= caches.Length)
        {
            Debug.LogWarning("There is no space to add!!");
            return;
        }
        // A prefab whose name is already registered is ignored, even with a different cacheSize.
        // Otherwise Initialize instantiates all cacheSize copies right away.
        if (!objLookup.ContainsKey(_prefab.name))
        {
            objLookup.Add(_prefab.name, cacheObjectIndex);
            caches[cacheObjectIndex] = new ObjectCache();
            caches[cacheObjectIndex].prefab = _prefab;
            caches[cacheObjectIndex].cacheSize = _cacheSize;
            caches[cacheObjectIndex].Initialize();
            cacheObjectIndex++;
        }
    }

    static public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {

        if (instance == null)
        {

            if( prefab != null )
                Debug.LogWarning( "PoolManager.instance = null" + prefab.name );
            else
                Debug.LogWarning("PoolManager.instance = null");
            return null;
        }

        ObjectCache cache = null;

        if (instance)
        {
            // Scans all 64 slots and keeps the last cache whose prefab is the same reference, not
            // just the same name.
            for (int i = 0; i < instance.caches.Length; i++)
            {
                if (instance.caches[i] == null)
                    continue;

                if (instance.caches[i].prefab == prefab)
                    cache = instance.caches[i];
            }
        }



        // Unregistered prefabs get a plain Instantiate. The result is not tracked, so Destroy will
        // really destroy it.
        if (cache == null)
            return Instantiate(prefab, position, rotation) as GameObject;

        GameObject cachedObj = cache.GetNextObjectInCache();
        // Position and rotation are applied before activation, so components enabled by SetActive
        // see the final pose.
        cachedObj.transform.position = position;
        cachedObj.transform.rotation = rotation;
        cachedObj.SetActive(true);
        instance.activeCachedObjects[cachedObj] = true;
        return cachedObj;
    }

    static public void Destroy(GameObject objectToDestroy)
    {
        // Pooled copies are hidden and kept for reuse. Anything else, including objects never
        // spawned through the pool, goes to Object.Destroy.
        if (instance && instance.activeCachedObjects.ContainsKey(objectToDestroy))
        {
            objectToDestroy.SetActive(false);
            instance.activeCachedObjects[objectToDestroy] = false;
        }
        else
        {
            Object.Destroy(objectToDestroy);
        }
    }



    /// <summary>
    /// One prefab's copies, reused round robin through the cursor cacheIndex.
    /// </summary>
    public class ObjectCache
    {
        public GameObject prefab;
        /// <summary>
        /// Number of copies, 10 unless set before Initialize.
        /// </summary>
        public int cacheSize = 10;
        GameObject[] objects;
        int cacheIndex = 0;

        /// <summary>
        /// Copies are named from the prefab: a prefab named A with size 3 gives A_0, A_1 and A_2.
        /// </summary>
        public void Initialize()
        {
            this.objects = new GameObject[cacheSize];
            
            for (int i = 0; i < cacheSize; i++)
            {
                this.objects[i] = Instantiate(this.prefab) as GameObject;
                this.objects[i].SetActive(false);
                this.objects[i].name = this.prefab.name + "_" + i;
            }
        }

        public GameObject GetNextObjectInCache()
        {
            GameObject cachedObject = null;

            
            // Walks at most cacheSize slots from the cursor and stops at the first inactive copy.
            // With size 3, cursor 1, copy 1 active and copy 2 inactive, it returns copy 2 and
            // leaves the cursor at 0.
            for (int i = 0; i < cacheSize; i++)
            {
                cachedObject = this.objects[cacheIndex];

                if (!cachedObject.activeSelf)
                    break;

                cacheIndex = (cacheIndex + 1) % cacheSize;
            }

            // If every copy is active, the last one examined is reused. With size 3 and cursor 0
            // it reads 0, 1 and 2, deactivates copy 2 through PoolManager.Destroy, returns it and
            // leaves the cursor at 1.
            if( cachedObject.activeSelf )
            {
                Debug.LogWarning("Spawn of " + prefab.name + " exceeds cache size of " + cacheSize + "! Reusing already active object."  , cachedObject);
                PoolManager.Destroy(cachedObject);
            }

            // Moves past the returned slot so the next search starts after it.
            cacheIndex = (cacheIndex + 1) % cacheSize;

            return cachedObject;
        }

        public void DestroyObjects()
        {
            for (int i = 0; i < this.objects.Length; i++)
            {
                // Unity's null check skips copies that are already destroyed.
                if (this.objects[i])
                    GameObject.Destroy(this.objects[i]);
            }
        }
    }

}


/// <summary>
/// Wraps an array so a list of magic-effect entries can be serialized as a single object.
/// </summary>
[System.Serializable]
public class MagicEffectDataJsonGroup
{
    public MagicEffectDataJson[] data;
}

[System.Serializable]
public class MagicEffectDataJson
{
    public int     magicID;
    public MagicType    magicType;
    public string       startEffect = string.Empty;
    public string       sprintEffect = string.Empty;
    public string       hitEffect = string.Empty;
    public string       buffEffect = string.Empty;
    public string       customParamStr = string.Empty;
    public bool         needOtherHit;
}

[System.Serializable]
public class MagicEffectPreviewDataJson
{
    public int          magicID;
    public string       tag = string.Empty;
    public double       prvSpl;
    public int          prvChar;
}


/// <summary>
/// Keyframe stored as doubles: time, value and two tangents. The two-argument constructor leaves
/// both tangents at 0.
/// </summary>
[System.Serializable]
public class UKey
{
    public double time;
    public double value;
    public double inTangent;
    public double outTangent;

    public UKey()
    {
        
    }
    public UKey(double t, double v)
    {
        this.time = t;
        this.value = v;
    }

}

[System.Serializable]
public class UVector
{
    public double x = 0;
    public double y = 0;
    public double z = 0;
}

[System.Serializable]
public class UFXClip
{
    public ClipType type;
    public bool hideFlag;
    public bool damageFlag;
    public int effectOption;
    public bool dummyInstance;
    public int timeMode;
    public int beginFrame;
    public int endFrame;
    public bool remapAnimation;
    public bool remapParticle;
    public bool forceDeparent;
    public bool deleteImmediate;
    public bool audioLoop;
    public bool animLoop;
    public bool rampRimColor;
    public double rimColorPos;
    public bool initRotateAsPlayer;
    public RotationMode rotationMode;
    public DeleteMethod deleteMethod;
    public TransitionMode transitionMode;
    public bool sacObjPos;
    public UVector beginPos;
    public UVector endPos;
    public bool raycastGround;
    public int affectSize;

    public string title = string.Empty;
    public string fileName = string.Empty;
    public string path = string.Empty;
    public bool fxOpt1 = true;
    public bool fxOpt2 = true;
    public bool fxOpt3 = true;
    public string sendMsgClip = string.Empty;
    public string sendMsg = string.Empty;
    public string sendVal = string.Empty;
    /// <summary>
    /// The default for volume and pitch is one key at time 0 with value 1, matching the Keyframe(0,
    /// 1) defaults in UFXClipInternal.
    /// </summary>
    public UKey[] volume = new UKey[] { new UKey(0,1) };
    public UKey[] pitch = new UKey[] { new UKey(0,1) };
    public string animClip = string.Empty;
    public UVector rimColor = new UVector();
    public UVector rimColor1 = new UVector();
    public UVector rimColor2 = new UVector();
    public UVector rimColor3 = new UVector();
    public double rimColorPos1 = 0.33f;
    public double rimColorPos2 = 0.66f;
    public double rimColorPos3 = 1f;
    /// <summary>
    /// Empty key arrays by default, like the empty AnimationCurves in UFXClipInternal.
    /// </summary>
    public UKey[] rimLight = new UKey[0];
    public UVector initRotation = new UVector();
    public UKey[] x = new UKey[0];
    public UKey[] y = new UKey[0];
    public UKey[] z = new UKey[0];
    public bool lookRotation = true;
    public string fromTarget = string.Empty;
    public string toTarget = string.Empty;
    public double moveSpeed = 1d;

  
}



	/// <summary>
	/// Runtime form of a clip. It has UFXClip's settings as float, Vector3, Color and
	/// AnimationCurve (without deleteImmediate), plus the spawned objects and playback state.
	/// </summary>
	[System.Serializable]
public class UFXClipInternal
    {
        /// <summary>
        /// ClearObject resets setPropertyDone to false. ClearAsDeleted sets setPropertyDone and
        /// deleted to true, and ResetSetting sets both back to false.
        /// </summary>
        public bool cloned = false;
        public bool setPropertyDone = false;
        public bool deleted=false;

        // internal param
        public float maxLifeTime;
        /// <summary>
        /// Filled by PrepareObjList with obj and its active descendants. Methods B and C and
        /// FindEffectObj work on this list.
        /// </summary>
        public GameObject[] objList = new GameObject[0];
        public GameObject obj;
        public ParticleSystem[] obj_particles = new ParticleSystem[0];
        public bool[] obj_particlesFlag = new bool[0];

        #region public Component
        public Transform _objTransform;
        public AudioSource obj_audio;
        public Animation obj_anim;
        public AnimationState obj_anim_state;
        public Transform fromTargetObj;
        public Transform toTargetObj;
        public Vector3 fromTargetVector3;
        public Vector3 toTargetVector3;
        #endregion


        public float fromToMoveTime = 0f;
        public Vector3 initTPos = new Vector3();
        public Vector3 initTRight = new Vector3();
        public Vector3 initTUp = new Vector3();
        public Vector3 initTForward = new Vector3();
        public Transform parentObject;

        // current status
        public float currentFrame = 0f;
        public float clipDoneFrame = 0f;

        // Clip param
        public float targetSize = 1;
        public AnimationCurve rimColorRampR;
        public AnimationCurve rimColorRampG;
        public AnimationCurve rimColorRampB;


        public ClipType type;
        public bool hideFlag;
        public bool damageFlag;
        public int effectOption;
        public bool dummyInstance;
        public int timeMode;
        public int beginFrame;
        public int endFrame;
        public bool remapAnimation;
        public bool remapParticle;
        public bool forceDeparent;
        public bool audioLoop;
        public bool animLoop;
        public bool rampRimColor;
        public float rimColorPos;
        public bool initRotateAsPlayer;
        public RotationMode rotationMode;
        public DeleteMethod deleteMethod;
        public TransitionMode transitionMode;
        public bool sacObjPos;
        public Vector3 beginPos;
        public Vector3 endPos;
        public bool raycastGround;
        public int affectSize;

        public string title = string.Empty;
        public string fileName = string.Empty;
        public string path = string.Empty;
        public bool fxOpt1 = true;
        public bool fxOpt2 = true;
        public bool fxOpt3 = true;
        public string sendMsgClip = string.Empty;
        public string sendMsg = string.Empty;
        public string sendVal = string.Empty;
        public AnimationCurve volume = new AnimationCurve(new Keyframe(0, 1));
        public AnimationCurve pitch = new AnimationCurve(new Keyframe(0, 1));
        public string animClip = string.Empty;
        public Color rimColor = Color.white;
        public Color rimColor1 = Color.white;
        public Color rimColor2 = Color.white;
        public Color rimColor3 = Color.white;
        public float rimColorPos1 = 0.33f;
        public float rimColorPos2 = 0.66f;
        public float rimColorPos3 = 1f;
        public AnimationCurve rimLight = new AnimationCurve();
        public Vector3 initRotation = Vector3.zero;
        public AnimationCurve x = new AnimationCurve();
        public AnimationCurve y = new AnimationCurve();
        public AnimationCurve z = new AnimationCurve();
        public bool lookRotation = true;
        public string fromTarget = string.Empty;
        public string toTarget = string.Empty;
        public float moveSpeed = 1;

        public UFXClipInternal()
        {
        }

        /// <summary>
        /// Clears only the two state flags. Spawned objects and lists are left as they are.
        /// </summary>
        public void ResetSetting()
        {
            deleted = false;    
            setPropertyDone = false;
        }

        /// <summary>
        /// Tears down the spawned objects for reuse. One of three methods is chosen by
        /// deleteMethod, and any other value removes nothing here. It then stops audio, forgets the
        /// particle list and clears setPropertyDone so properties get applied again. Unlike
        /// ClearAsDeleted, it keeps objList.
        /// </summary>
        public void ClearObject()
        {
            if (deleteMethod == DeleteMethod.DeparentParticlesAndDeleteOthers) ClearObjectMethodA();
            else if (deleteMethod == DeleteMethod.DeleteImmediate) ClearObjectMethodB();
            else if (deleteMethod == DeleteMethod.DeleteByMaxLifeTimeInChildren) ClearObjectMethodC();

            if (obj_audio)
            {
                obj_audio.Stop();
            }

            obj_particles = new ParticleSystem[0];
            fromToMoveTime = 0f;
            setPropertyDone = false;
        }

        /// <summary>
        /// Final teardown with the same dispatch. It removes the AudioSource component instead of
        /// stopping it, empties objList, and marks the clip deleted with properties done.
        /// </summary>
        public void ClearAsDeleted()
        {
            if (deleteMethod == DeleteMethod.DeparentParticlesAndDeleteOthers) ClearAsDeletedMethodA();
            else if (deleteMethod == DeleteMethod.DeleteImmediate) ClearAsDeletedMethodB();
            else if (deleteMethod == DeleteMethod.DeleteByMaxLifeTimeInChildren) ClearAsDeletedMethodC();

            if (obj_audio)
            {
                GameObject.Destroy(obj_audio);
            }
            objList = new GameObject[0];
            obj_particles = new ParticleSystem[0];
            fromToMoveTime = 0f;
            setPropertyDone = true;
            deleted = true;
        }

        /// <summary>
        /// Only drops the animation state reference, while ClearAsDeletedMethodA disables the state
        /// first.
        /// </summary>
        void ClearObjectMethodA()
        {
            if(obj_anim_state)
            {
                obj_anim_state = null;
            }

            for (int i = 0; i < obj_particles.Length; i++) // 자식 파티클을 강제로 지운다.
            {
                obj_particles[i].enableEmission = false;
                // Child particles are moved under parentObject and stop emitting. Each is
                // destroyed after its startLifetime plus one second so live particles can fade:
                // startLifetime 2 means destruction after 3 seconds.
                obj_particles[i].transform.parent = parentObject;
                GameObject.Destroy(obj_particles[i].gameObject, obj_particles[i].startLifetime + 1f);
            }

            if (obj)
            {
                ParticleSystem mainParticle = obj.GetComponent<ParticleSystem>();

                // An obj with an audio clip is detached and destroyed when the rest of the clip
                // has played: a 5 s clip at time 1.5 goes after 3.5 s. Looping is turned off first
                // so playback ends. With an AudioSource but no clip, obj is destroyed now. Without
                // audio, it is destroyed now only if it has no ParticleSystem of its own.
                if (obj.audio)
                {
                    if (obj.audio.clip)
                    {
                        if (obj.audio.loop) obj.audio.loop = false;
                        obj.transform.parent = null;
                        GameObject.Destroy(obj, obj.audio.clip.length - obj.audio.time);
                        // obj is cleared only on this delayed path. In the other cases the field
                        // still holds the destroyed object.
                        obj = null;
                    }
                    else GameObject.Destroy(obj);
                }
                else if (!mainParticle) GameObject.Destroy(obj);
            }

        }

        void ClearAsDeletedMethodA()
        {
            if(obj_anim_state)
            {
                obj_anim_state.enabled = false;
                obj_anim_state = null;
            }
            for (int i = 0; i < obj_particles.Length; i++) // 자식 파티클을 강제로 지운다.
            {
                // Entries already destroyed, for example by Method A's delayed Destroy, are
                // skipped here.
                if (obj_particles[i])
                {
                    obj_particles[i].transform.parent = parentObject;
                    obj_particles[i].enableEmission = false;
                    GameObject.Destroy(obj_particles[i].gameObject, obj_particles[i].startLifetime + 1f);
                }
            }


            if (obj)
            {
                ParticleSystem mainParticle = obj.GetComponent<ParticleSystem>();

                if (obj.audio)
                {
                    if (obj.audio.clip)
                    {
                        if (obj.audio.loop) obj.audio.loop = false;
                        obj.transform.parent = null;
                        GameObject.Destroy(obj, obj.audio.clip.length - obj.audio.time);
                        obj = null;
                    }
                    else GameObject.Destroy(obj);
                }
                else if (!mainParticle) GameObject.Destroy(obj);
            }
        }

        /// <summary>
        /// Destroys every entry of objList at once. Because PrepareObjList puts obj first, obj goes
        /// too.
        /// </summary>
        void ClearObjectMethodB()
        {
            for (int i = 0; i < objList.Length; i++)
            {
                if (objList[i] != null)
                {
                    GameObject.Destroy(objList[i]);
                }
            }
        }

        void ClearAsDeletedMethodB()
        {
            ClearObjectMethodB();
        }

        /// <summary>
        /// Stops emission on child particles, then gives every objList entry the same delayed
        /// Destroy, timed by the longest remaining lifetime from GetMaxLifeTime.
        /// </summary>
        void ClearObjectMethodC()
        {
            float maxLifeTime = GetMaxLifeTime();

            for (int i = 0; i < obj_particles.Length; i++)
            {
                if (obj_particles[i] != null)
                {
                    obj_particles[i].enableEmission = false;
                }
            }

            for (int i = 0; i < objList.Length; i++)
            {
                if (objList[i] != null)
                {
                    GameObject.Destroy(objList[i], maxLifeTime);
                }
            }
        }

        void ClearAsDeletedMethodC()
        {
            ClearObjectMethodC();
        }

        /// <summary>
        /// Takes the largest remaining time over objList. A playing animation with Default or Once
        /// wrap counts as length minus time. A particle system counts as startLifetime plus one
        /// second when its startLifetime exceeds the current maximum. For example, a 4 s animation
        /// at time 1 gives 3; startLifetime 2.5 leaves 3, while 3.5 would give 4.5. An empty list
        /// gives 0.
        /// </summary>
        public float GetMaxLifeTime()
        {
            float maxLifeTime = 0f;

            for (int i = 0; i < objList.Length; i++)
            {
                if (objList[i] == null) continue;
                if (objList[i].animation && objList[i].animation.clip && objList[i].animation.isPlaying)
                {
                    AnimationState curAnimState = objList[i].animation[objList[i].animation.clip.name];
                    // Looping and other wrap modes are skipped because they have no end time.
                    if (curAnimState.wrapMode == WrapMode.Default || curAnimState.wrapMode == WrapMode.Once)
                    {
                        if (curAnimState.length - curAnimState.time > maxLifeTime)
                        {
                            maxLifeTime = curAnimState.length - curAnimState.time;
                        }
                    }
                }
                if (objList[i].particleSystem && objList[i].particleSystem.startLifetime > maxLifeTime)
                {
                    maxLifeTime = objList[i].particleSystem.startLifetime + 1f;
                }
            }

            return maxLifeTime;
        }

        public void PrepareObjList()
        {
            // obj must be set. GetComponentsInChildren without arguments returns obj's own
            // Transform first and skips inactive children.
            Transform[] childObjs = obj.GetComponentsInChildren<Transform>();
            objList = new GameObject[childObjs.Length];
            for (int i = 0; i < childObjs.Length; i++)
            {
                objList[i] = childObjs[i].gameObject;
            }
        }

        public GameObject FindEffectObj(string _name)
        {
            // An empty name returns null at once. Otherwise the first match in objList order wins,
            // and null comes back if nothing matches.
            if (_name == string.Empty) return null;

            GameObject foundObj = null;
            for (int i = 0; i < objList.Length; i++)
            {
                if (objList[i] != null && objList[i].name == _name)
                {
                    foundObj = objList[i];
                    break;
                }
            }
            return foundObj;
        }

        /// <summary>
        /// Reads settings such as "delay=40;depth=0.3" into the filter. Fields are split on ';' and
        /// then on '='. Recognized names set the property of the same name, and other names,
        /// including an empty field, are skipped.
        /// </summary>
        public static void SetAudioFilter(AudioChorusFilter filter, string stringData)
        {
            if (filter == null) return;

            char[] cSem = { ';' };
            char[] cEq = { '=' };

            string[] fields = stringData.Split(cSem);
            for (int i = 0; i < fields.Length; i++)
            {
                string[] aRec = fields[i].Split(cEq);
                if (aRec[0] == "delay")
                    filter.delay = float.Parse(aRec[1]);
                if (aRec[0] == "depth")
                    filter.depth = float.Parse(aRec[1]);
                if (aRec[0] == "dryMix")
                    filter.dryMix = float.Parse(aRec[1]);
                if (aRec[0] == "rate")
                    filter.rate = float.Parse(aRec[1]);
                if (aRec[0] == "wetMix1")
                    filter.wetMix1 = float.Parse(aRec[1]);
                if (aRec[0] == "wetMix2")
                    filter.wetMix2 = float.Parse(aRec[1]);
                if (aRec[0] == "wetMix3")
                    filter.wetMix3 = float.Parse(aRec[1]);
            }
        }

  
    }

	/// <summary>
	/// Serializable composition of clips with frame-based timing, defaulting to 30 fps, 60 frames
	/// and a skill end at frame 30.
	/// </summary>
	[System.Serializable]
	public class UFXCompose
    {
        public int fps = 30;
        public int maxFrame = 60;
        public int playerAnimPrefix = 0;
        public int loopBeginFrame;
        public int loopEndFrame;
        public int bloodDisplayFrame;
        public UFXClip[] clips = new UFXClip[0];
        public string[] playerAnimPrefixList = new string[0];

        public int skillEndFrame = 30;
        public bool parentUFXToAttacker;
    }

     /// <summary>
     /// Runtime counterpart of UFXCompose with the same defaults, holding UFXClipInternal clips.
     /// </summary>
     [System.Serializable]
	public class UFXComposeInternal
    {
        public int fps = 30;
        public int maxFrame = 60;
        public int playerAnimPrefix = 0;
        public int loopBeginFrame;
        public int loopEndFrame;
        public int bloodDisplayFrame;
        public UFXClipInternal[] clips = new UFXClipInternal[0];
        public string[] playerAnimPrefixList = new string[0];

        public int skillEndFrame = 30;
        public bool parentUFXToAttacker;

    }
