/*
 * Wraps a legacy Animation component for a character model, mapping ModelAnim values to clip names
 * set on the component's string fields and arrays. Initialize runs once and gives each group of
 * clips a layer, from 0 for idle, combat idle and moving, up through appearance, attacks and
 * skills, and victory, to 4 for death. Higher groups therefore override lower ones while both
 * play, and Initialize also records each clip's wrap mode as a default. Play, stop, sample and
 * speed calls look the clip up first and do nothing, or only log, when the name has no state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelAnimPlayer : MonoBehaviour {

    public bool showDebugInfo = false;

    public bool ReadyToUse {
        get { return _readyToUse; }
    }

    /// <summary>
    /// Set at the end of Initialize; guards against configuring the clips twice.
    /// </summary>
    private bool _readyToUse = false;

    public string[] appearance = new string[0];

    public string atkIdle = string.Empty;

    public string[] atk = new string[0];

    public string move = string.Empty;

    public string idle = string.Empty;
    
    public string[] skillAtk = new string[0];
    
    public string dead = string.Empty;
    
    public string victory = string.Empty;

    public string[] critAtk = new string[0];

    /// <summary>
    /// Wrap modes recorded during Initialize, keyed by clip name, used to restore a clip after
    /// SetWrapMode changes it.
    /// </summary>
    private Dictionary<string, WrapMode> defaultWrapModeDic = new Dictionary<string, WrapMode>();

    public Animation CapeAni {
        set { capeAni = value; }
        get { return capeAni; }
    }

    private Animation capeAni;

	private Animation _ani;
	
	public Animation Ani {
		get {
            return _ani; 
        }
    }

    // Use this for initialization
    void Awake ()
    {
		if (_ani == null) {
			// animation is the component's legacy Animation shortcut; Initialize repeats this so
			// it also works if called before Awake has run.
			_ani = animation;
		}	
    }

    void Start () {
        Initialize();	
    }

    public void Initialize() {
        if (_readyToUse) {
            return;
        }
        
		if (_ani == null) {
			_ani = animation;
        }
        // Turns off automatic play so the only clip started here is idle.
        _ani.playAutomatically = false;

        // The layer index grows after each group; in the legacy Animation system higher layers
        // take precedence over lower ones.
        int depth = 0;
        if (_ani[idle] != null) {
            _ani[idle].wrapMode = WrapMode.Loop;
            SetDefaultWrapMode(idle, WrapMode.Loop);
            _ani[idle].layer = depth;
            _ani.Play(idle);
        } else if (!string.IsNullOrEmpty(idle)) {
            Debug.LogWarning("_ani[idle] == null " + this.gameObject.name +" name " + idle);
            Debug.LogWarning("_ani.GetClipCount() " + _ani.GetClipCount());
        }

        if (_ani[atkIdle] != null) {
            _ani[atkIdle].wrapMode = WrapMode.Loop;
            SetDefaultWrapMode(atkIdle, WrapMode.Loop);
            _ani[atkIdle].layer = depth;
        } else {
            Debug.LogWarning("_ani[atkIdle] == null " + this.gameObject.name + " name " + atkIdle);
        }

        if (_ani[move] != null) {
            _ani[move].wrapMode = WrapMode.Loop;
            SetDefaultWrapMode(move, WrapMode.Loop);
            _ani[move].layer = depth;
        }
        depth++;
        
        // Appearance clips keep the wrap mode already set on the clip, and that mode is recorded
        // as their default.
        for (int i = 0; i < appearance.Length; i++) {
            if (_ani[appearance[i]] != null) {
                _ani[appearance[i]].layer = depth;
                SetDefaultWrapMode(appearance[i], _ani[appearance[i]].wrapMode);
            }
        }
        depth++;
        
		for(int i = 0; i < atk.Length; i++){
            // The AnimationState converts to bool, so this is the same existence check as the
            // comparisons with null elsewhere.
            if (_ani[atk[i]]) {
			    _ani[atk[i]].wrapMode = WrapMode.Once;
                SetDefaultWrapMode(atk[i], WrapMode.Once);
                _ani[atk[i]].layer = depth;
			}
		}

        for (int i = 0; i < critAtk.Length; i++) {
            if (_ani[critAtk[i]]) {
                _ani[critAtk[i]].wrapMode = WrapMode.Once;
                SetDefaultWrapMode(critAtk[i], WrapMode.Once);
                _ani[critAtk[i]].layer = depth;
            }
        }

        // Skills share the attack layer but, like appearance clips, keep their own wrap mode.
        for (int i = 0; i < skillAtk.Length; i++) {
			if (_ani[skillAtk[i]]) {
                _ani[skillAtk[i]].layer = depth;
                SetDefaultWrapMode(skillAtk[i], _ani[skillAtk[i]].wrapMode);
			}
		}
        depth++;

        if (_ani[victory] != null) {
            _ani[victory].wrapMode = WrapMode.Once;
            SetDefaultWrapMode(victory, WrapMode.Once);
            _ani[victory].layer = depth;  
        }
        depth++;

		// ClampForever holds the last frame of the death clip after it ends.
		if (_ani[dead]) {
            _ani[dead].wrapMode = WrapMode.ClampForever;
            SetDefaultWrapMode(dead, WrapMode.ClampForever);
            _ani[dead].layer = depth;
		}

        _readyToUse = true;
    }

    void SetDefaultWrapMode(string animName, WrapMode wrapMode) {
        // The first recorded mode wins, so a clip listed in two groups keeps the mode from the
        // group handled first.
        if (!defaultWrapModeDic.ContainsKey(animName)) {
            defaultWrapModeDic.Add(animName, wrapMode);
        }
    }

    public void Rewind() {
        _ani.Rewind();
    }

    public void Stop() {
		_ani.Stop();
	}

    public void Stop(ModelAnim anim) {
        Stop(GetAnimName(anim));
    }

    public void Stop( string animName ) {
        if (_ani[animName] != null) {
		    _ani.Stop(animName);
        }
	}

    public bool Containt(ModelAnim anim) {
        return Containt(GetAnimName(anim));
    }

    public bool Containt( string animName ) {
		if (_ani[animName] == null) return false;
		return true;
	}
	
	public bool IsPlaying(ModelAnim anim) {
		return IsPlaying(GetAnimName(anim));
	}

    /// <summary>
    /// Checks existence first so a missing name returns false rather than being passed to
    /// IsPlaying.
    /// </summary>
    public bool IsPlaying(string animName) {
        return (_ani[animName] != null && _ani.IsPlaying(animName));	
	}

    public void RandSample(ModelAnim anim) {
        RandSample(GetAnimName(anim));
    }

    public void RandSample(string animName) {
        AnimationState animState = _ani[animName];
        if (animState != null) {
            // Random.Range with integers excludes the upper bound, so the start point is one of 0,
            // 0.05 up to 0.95; a draw of 7 gives 0.35. Sample then applies that pose at once.
            animState.normalizedTime = UnityEngine.Random.Range(0, 20) * 0.05F;
            _ani.Sample();
        }
    }

    public void Sample(string animName, float normalizedTime) {
        AnimationState animState = _ani[animName];
		if (animState != null) {
            Debug.LogWarning(animName + " " + normalizedTime);
            animState.normalizedTime = normalizedTime;
			_ani.Sample();
		} else {
			Debug.LogWarning("Sample fail " + animName);
		}
	}

    public void Sample(ModelAnim anim, float normalizedTime) {
        Sample(GetAnimName(anim), normalizedTime);
    }
	
	public void CrossFade(ModelAnim anim) {
		CrossFade(GetAnimName(anim));
	}

    public void CrossFade( string animName ) {
        // Missing clips are skipped silently unless showDebugInfo is on.
        if (_ani[animName] != null) {
            _ani.CrossFade(animName);
            if (showDebugInfo)
            {
                Debug.LogWarning("animName : " + animName);
                Debug.LogWarning("wrapMode " + _ani[animName].wrapMode);
            }
        } 
        else if (showDebugInfo) {
            Debug.LogWarning("animName : " + animName + " = null");
        }
	}

    public void CrossFade(ModelAnim anim, float fadeLength, PlayMode mode) {
        CrossFade(GetAnimName(anim), fadeLength, mode);
    }

    public void CrossFade(string animName, float fadeLength, PlayMode mode) {
        if (_ani[animName] != null) {
            _ani.CrossFade(animName, fadeLength, mode);
        } 
    }

    public void CrossFadeQueued(string animName, float fadeLength, PlayMode mode) {
        if (_ani[animName] != null) {
            // Queues the fade to begin once all other playing animations have finished.
            _ani.CrossFadeQueued(animName, fadeLength, QueueMode.CompleteOthers);
        } 
    }

	public float GetLength(ModelAnim anim) {
		return GetLength(GetAnimName(anim));
	}

    public float GetLength( string animName ) {
        if (_ani[animName] != null) {
			return _ani[animName].length;
		} else {
            Debug.LogWarning("animName : " + animName + " = null");
		}
		// A missing clip reports length 0 after logging.
		return 0;
	}

    public void SetSpeed(ModelAnim anim, float speed) {
        SetSpeed(GetAnimName(anim), speed);
    }

	public void SetSpeed( string animName, float speed ) {
        if (_ani[animName] != null) {
			// Speed is stored on the clip's state, so it stays in effect for later plays of that
			// clip until changed again.
			_ani[animName].speed = speed;
		} else {
			Debug.LogWarning("animName : " + animName + " = null");
		}
	}

    public void SetWrapMode(ModelAnim anim, WrapMode wrapMode) {
        string tmpAnimName = GetAnimName(anim);
        // An empty name means the enum value has no clip configured, for example attack_5 when atk
        // holds four names.
        if (string.IsNullOrEmpty(tmpAnimName)) {
            Debug.LogWarning("GetAnimName()  IsNullOrEmpty in SetWrapMode()" + anim);
            return;
        }
        SetWrapMode(GetAnimName(anim), wrapMode);
    }

    public void SetWrapMode( string animName, WrapMode wrapMode ) {
        if (_ani[animName] != null) {
			// The change stays on the state until SetDefaultWrapMode restores the recorded mode.
			_ani[animName].wrapMode = wrapMode;
		}
	}

    public void SetDefaultWrapMode(ModelAnim anim) {
        string tmpAnimName = GetAnimName(anim);
        if (string.IsNullOrEmpty(tmpAnimName))
        {
            Debug.LogWarning("GetAnimName()  IsNullOrEmpty in SetDefaultWrapMode()" + anim);
            return;
        }
        // Defaults exist only for clips found during Initialize, under the names they had then.
        // Names changed later by SetAnimNameForRide go to the warning branch unless they match a
        // recorded one.
        if (defaultWrapModeDic.ContainsKey(tmpAnimName)) {
            _ani[tmpAnimName].wrapMode = defaultWrapModeDic[tmpAnimName];
        } else {
            Debug.LogWarning("defaultWrapModeDic not contain key " + tmpAnimName);
        }
    }

    /// <summary>
    /// Indexed values read the matching array slot and give an empty string when the array is too
    /// short; values not listed also give an empty string.
    /// </summary>
    public string GetAnimName(ModelAnim anim) {
        string name = string.Empty;

        switch (anim) {
            // atkIdle
            case ModelAnim.atkidle:
                return atkIdle;
            // appearance
            case ModelAnim.appearance_1:
                return GetAnimNameFromArray(appearance, 0);
            case ModelAnim.appearance_2:
                return GetAnimNameFromArray(appearance, 1);
            // attack
            case ModelAnim.attack_1:
                return GetAnimNameFromArray(atk, 0);
            case ModelAnim.attack_2:
                return GetAnimNameFromArray(atk, 1);
            case ModelAnim.attack_3:
                return GetAnimNameFromArray(atk, 2);
            case ModelAnim.attack_4:
                return GetAnimNameFromArray(atk, 3);
            case ModelAnim.attack_5:
                return GetAnimNameFromArray(atk, 4);
            case ModelAnim.attack_6:
                return GetAnimNameFromArray(atk, 5);
            case ModelAnim.attack_7:
                return GetAnimNameFromArray(atk, 6);
            case ModelAnim.attack_8:
                return GetAnimNameFromArray(atk, 7);
            // death
            case ModelAnim.death:

                return dead;
            // idle
            case ModelAnim.idle:
                return idle;
            // run
            case ModelAnim.run:
                return move;
            // skill
            case ModelAnim.skill_1:
                return GetAnimNameFromArray(skillAtk, 0);
            case ModelAnim.skill_2:
                return GetAnimNameFromArray(skillAtk, 1);
            case ModelAnim.skill_3:
                return GetAnimNameFromArray(skillAtk, 2);
            case ModelAnim.skill_4:
                return GetAnimNameFromArray(skillAtk, 3);
            case ModelAnim.skill_5:
                return GetAnimNameFromArray(skillAtk, 4);
            case ModelAnim.skill_6:
                return GetAnimNameFromArray(skillAtk, 5);
            case ModelAnim.skill_7:
                return GetAnimNameFromArray(skillAtk, 6);
            case ModelAnim.skill_8:
                return GetAnimNameFromArray(skillAtk, 7);
            case ModelAnim.skill_9:
                return GetAnimNameFromArray(skillAtk, 8);
            case ModelAnim.skill_10:
                return GetAnimNameFromArray(skillAtk, 9);
            // victory
            case ModelAnim.victory:
                return victory;
            case ModelAnim.critAtk_1:
                return GetAnimNameFromArray(critAtk, 0);
            case ModelAnim.critAtk_2:
                return GetAnimNameFromArray(critAtk, 1);
            case ModelAnim.critAtk_3:
                return GetAnimNameFromArray(critAtk, 2);
        }

        return name;
    }

    string GetAnimNameFromArray(string[] array, int index) {
        if (array.Length > index) {
            return array[index];
        }
        return string.Empty;
    }

    /// <summary>
    /// Rewrites the configured names in place: every attack and critical attack becomes the same
    /// fixed clip, and the other names lose a two-character prefix with its underscore. Layers and
    /// wrap modes set by Initialize are not reapplied to the new names.
    /// </summary>
    public void SetAnimNameForRide() {
        atkIdle = GetRideAnimName(atkIdle);
        for (int i = 0; i < atk.Length; i++) {
            atk[i] = "attack_ri_1";
        }
        for (int i = 0; i < critAtk.Length; i++) {
            critAtk[i] = "attack_ri_1";
        }
        idle = GetRideAnimName(idle);
        move = GetRideAnimName(move);
        for (int i = 0; i < skillAtk.Length; i++) {
            skillAtk[i] = GetRideAnimName(skillAtk[i]);
        }
    }

    string GetRideAnimName(string curAnimName) {
        // A name is shortened only when its third character is an underscore: "ab_idle" becomes
        // "idle", while "idle" stays as it is.
        if (curAnimName.Length > 2 && curAnimName[2] == '_') {
            return curAnimName.Substring( 3, curAnimName.Length - 3 );
        }
        return curAnimName;
    }

    public void PlayCapeIdle() {
        if (capeAni == null)
            return;
        // The cape idle clip is played only when the cape has at least two clips.
        if (capeAni.GetClipCount() < 2)
            return;
        if (!capeAni.IsPlaying("Take 002"))
            capeAni.Play("Take 002");
    }

    public void PlayCapeAtkIdle() {
        if (capeAni == null)
            return;
        if (!capeAni.IsPlaying("Take 001"))
            capeAni.Play("Take 001");
    }
}
