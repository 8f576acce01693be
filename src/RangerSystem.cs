/*
 * Switches a character between a normal and a transformed setting, each carrying its own model,
 * colliders, animation, attack effect and stats. Assigning either setting parents its model under
 * the character and hides it. change and recover then swap which model is active, record the
 * current setting and push it onto the character through changeTo. Attack effects are built per
 * setting by SetAtkEffect and released by DisposeAtkEffect.
 */
using UnityEngine;

public class RangerSystem
{
    CharaControl _cha;
	
	ChaSetting _normalSetting;//普通模式
	ChaSetting _rangerSetting;//变身模式
    ChaSetting _curSetting; //当前模式
    public ChaSetting NormalSetting
    {
        get { return _normalSetting; }
        set { 
			_normalSetting = value; 
			InitializeChaModel(_normalSetting);
		}
    }
    public ChaSetting RangerSetting
    {
        get { return _rangerSetting; }
        set { 
        	_rangerSetting = value; 
			InitializeChaModel(_rangerSetting);
        }
    }
	
	public ChaSetting CurSetting {get{return _curSetting;}}
	bool bIsRanger;
	public bool IsRanger {get{return bIsRanger;}}
	
	public RangerSystem(CharaControl cha)
	{
		_cha = cha;
	}
	
	/// <summary>
	/// Puts the model at the parent's origin with no rotation and hidden, so it is only shown later
	/// by change or recover.
	/// </summary>
	void InitializeChaModel(ChaSetting setting)
	{
		Transform modelTrans = setting.ModelTrans;
    	modelTrans.parent = _cha.ModelParentTrans;
    	modelTrans.localPosition = Vector3.zero;
    	modelTrans.localRotation = Quaternion.identity;
    	setting.ModelObj.SetActive(false);
	}	
	
	//角色脱离战斗，重置属性
	public void ResetAttribute()
	{
		// Needs a current setting, which exists only after change or recover has run once.
		_cha.CurAttri.ResetAttribute(_curSetting.StaticAttri);
	}
	
	#region 模式切换
	/// <summary>
	/// Refuses when there is no transformed setting or model, or when it is already current; it
	/// reads _normalSetting below, so that must be assigned as well.
	/// </summary>
	public bool change() {
        if (_rangerSetting == null) return false;//没有设置变身
		
		if (_rangerSetting.ModelObj == null) return false;
		
		if (_curSetting == _rangerSetting) return false;//已经变身

        bIsRanger = true;
        CommonEffectMgr.Instance.Show(CommonEffectType.TransformRanger, 
			_rangerSetting.ModelTrans.position,
			_rangerSetting.ModelTrans);//展示变身特效
        _normalSetting.ModelObj.SetActive(false);
        _rangerSetting.ModelObj.SetActive(true);
        // _curSetting is now the transformed setting, so the lines below overwrite its hair colour
        // and sounds with the normal ones and the character keeps them across the change.
        _curSetting = _rangerSetting;
		
		//发色
		_curSetting.HairColor = _normalSetting.HairColor;
		
		//战斗声音
		_curSetting.ShortSkillSoundNames = _normalSetting.ShortSkillSoundNames;
		_curSetting.LongSkillSoundNames = _normalSetting.LongSkillSoundNames;
		_curSetting.DieSoundName = _normalSetting.DieSoundName;
		
        changeTo(_rangerSetting, _cha);
        return true;
    }

    public bool recover() {
        // _curSetting starts out null, so the first call passes this check and applies the normal
        // setting.
        if (_curSetting == _normalSetting) return false;//没有变身

        bIsRanger = false;
        _normalSetting.ModelObj.SetActive(true);
        if (_rangerSetting != null && _rangerSetting.ModelObj != null) { 
            _rangerSetting.ModelObj.SetActive(false);
        }

        _curSetting = _normalSetting;
        changeTo(_normalSetting, _cha);
        return true;
    }

    /// <summary>
    /// Applies a setting to the character; both callers assign _curSetting first because the attack
    /// speed below is read from it rather than from the setting argument.
    /// </summary>
    void changeTo(ChaSetting setting, CharaControl cha) {
        //碰撞体
        cha.ColliderWithWall.center = Vector3.up * setting.ColliderCenterHeight;
        cha.ColliderWithWall.radius = setting.ColliderRadius;
        if (cha.FingerCollider[0] != null){
			BoxCollider fingerCollider = cha.FingerCollider[0].GetComponent<BoxCollider>();
			fingerCollider.size = setting.UpFingerColliderSize;
			fingerCollider.center = setting.UpFingerColliderCenter;
		}
		
		SphereCollider offsetCollider = cha.OffsetColliderObj.GetComponent<SphereCollider>() as SphereCollider;
		// A positive OffsetRadius resizes and centres the offset collider; zero or less disables
		// it instead.
		if (setting.OffsetRadius > 0) {
        	offsetCollider.radius = setting.OffsetRadius;
        	offsetCollider.center = Vector3.zero;
		}
		else {
			offsetCollider.enabled = false;
		}
		
		//阴影大小
		if (cha.ShadowTrans != null)
		{
			cha.ShadowTrans.localScale = setting.ShadowSize;
		}
		
        //模型
        cha.ModelHandler = setting.ModelHandler;

        //换头发颜色
        Transform modelTrans = setting.ModelTrans;
        cha.ModelHandler.ChangeHairColor(setting.HairColor);

        cha.FingerCollider[0].transform.parent = cha.ModelHandler.bip01;

        //选择的圈圈 大小
        SphereCollider selectCollider = cha.FingerCollider[1].GetComponent<SphereCollider>() as SphereCollider;
        selectCollider.radius = setting.SelectCircleSize;

        //换动画
        ModelAnimPlayer rideAniPlayer = null;
        // When the ride holder has a child with a ModelAnimPlayer, that player goes first and the
        // character's own is passed second; otherwise the character's player is used alone.
        if (cha.ModelHandler.rideHP != null && cha.ModelHandler.rideHP.childCount != 0){
            rideAniPlayer = cha.ModelHandler.rideHP.GetChild(0).GetComponent<ModelAnimPlayer>();
		}
        ModelAnimPlayer chaAniPlayer = modelTrans.GetComponent<ModelAnimPlayer>();
        if (rideAniPlayer != null)
		{
			cha.Performer.SetPerform(rideAniPlayer, chaAniPlayer, cha);
		}
		else
		{
        	cha.Performer.SetPerform(chaAniPlayer, null, cha);
		}
		
		// Perform speed is 0.8 of ASpd, e.g. ASpd 1.5 gives 1.2.
		cha.Performer.SetAttackPerformSpeed(_curSetting.StaticAttri.ASpd * 0.8f);
		
        //攻击特效
        if (setting.AtkEffect != null)
		{
            // A setting without an effect keeps the character's current one.
            cha.CurAtkEffect = setting.AtkEffect;
		}

        //职业
        cha.Job = setting.StaticAttri.Job;

        //暴击
        cha.CritAtkMagicID = setting.CritAtkMagicID;
		
		//位置，放缩
		cha.MyTrans.localScale = setting.ChaScale;
		
		//停止角色上的所有buff
		if (cha.MyMagicPlayer != null)
		{
			cha.MyMagicPlayer.StopBuff();
		}
		
        cha.ResetChara();
    }
    #endregion

    #region 攻击特效资源初始化
    //设置变身前后普通攻击特效
    public void SetAtkEffect(CharaControl cha)
    {
        // Builds effects for both settings, then gives the character the one that matches
        // bIsRanger.
        SetAtkEffect(_normalSetting);
        SetAtkEffect(_rangerSetting);

        if (bIsRanger) {//当前为变身状态
            cha.CurAtkEffect = _rangerSetting.AtkEffect;
        }
        else {//当前为非变身状态
             cha.CurAtkEffect = _normalSetting.AtkEffect;
        }
    }

    //摧毁普通攻击特效 内存值
    public void DisposeAtkEffect() {
        if (_normalSetting != null && _normalSetting.AtkEffect != null)
            _normalSetting.AtkEffect.Dispose();

        if (_rangerSetting != null && _rangerSetting.AtkEffect != null)
            _rangerSetting.AtkEffect.Dispose();
    }

    /// <summary>
    /// Loads the prefab by AtkEffectName, instantiates it at the origin and hides it; a missing
    /// AtkEffectBase only logs and stores null, and a missing prefab leaves AtkEffect unchanged.
    /// </summary>
    void SetAtkEffect(ChaSetting chaSetting) {
        if (chaSetting != null && !string.IsNullOrEmpty(chaSetting.AtkEffectName))
        {
			Object atkEffectPrefab = UFXObjectLoader.Instance.GetUFXObject(chaSetting.AtkEffectName);
			if(atkEffectPrefab != null)
			{
	            GameObject atkEffectObj = Object.Instantiate(atkEffectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
	            AtkEffectBase atkEffect = atkEffectObj.GetComponent<AtkEffectBase>();
	            if (atkEffect == null)
	            {
	                Debug.LogWarning("atkEffect == null " + chaSetting.AtkEffectName);
	            }
	            else
	                atkEffect.Hide();
	
	            chaSetting.AtkEffect = atkEffect;
			}
			else
			{
				Debug.LogWarning("atkEffectPrefab == null " + chaSetting.AtkEffectName);
			}
        }
    }
    #endregion
}
