/*
 * Base for scripted event clips. A clip is disabled on Awake, and subclasses register their
 * resources first. startClip enables the clip, and Update then waits delayTime before calling
 * updateClip every frame until the clip disables itself. The base startClip puts all NPCs and PCs
 * into story mode, hides PC HP and removes player control. skipClip and SetClipEnded are the exit
 * paths that subclasses override.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameEventClip : MonoBehaviour
{
	public float delayTime;
    [HideInInspector]public GameEventType eventType;
    public int indexOfEventMgr; // ゲーム中に条件を判断するイベントのみ　ちゃんと入れてください

    protected GameEventResource resource;
	protected float curDelayTime;
	protected GameEventClip nextClip;
	protected GameEventClip beforeClip;
	protected bool isClipEnded = false;
	/// <summary>
	/// Subclasses set this in SetEnableSkip, which Awake calls; skipClip returns it.
	/// </summary>
	protected bool enableSkip = true;

	public GameEventResource Resource
	{
		get { return resource; }
		set { resource = value; }
	}

	public GameEventClip NextClip
	{
		set { nextClip = value; }
	}

	public GameEventClip BeforeClip
	{
		set { beforeClip = value; }
	}

	public bool IsClipEnded
	{
		get { return isClipEnded; }
	}

	public bool EnableSkip
	{
		get { return enableSkip; }
	}

	void Awake()
	{
		enabled = false;
        SetEnableSkip();
	}

	void Update()
	{
		if (!enabled){ return; }

		// curDelayTime is never reset here, so the delay applies once: with delayTime 0.5 at 60
		// fps, about 30 frames pass before the first updateClip.
		if (curDelayTime >= delayTime)
			updateClip();
		else
			curDelayTime += Time.deltaTime;
	}

    protected virtual void SetEnableSkip()
    {
    }

	// ===================================================================
	//	ここからは各ClipClassのほうでoverrideを使って使います。
	// ===================================================================
    public virtual void ChangeNPCByActivity(List<string> oriNPCNameList, List<string> newNPCNameList)
	{
	}

	public virtual void registResource(GameEventResource _resource)
	{
		resource = _resource;
	}

    public virtual void ProcessEventPara(EventParaBase eventPara)
    {
    }

    public virtual void setToAreaLocal(Transform rootTrans)
    {
    }

    public virtual void setToAreaWorld(Transform rootTrans)
    {
    }

    public virtual void PrepareResource()
    {
    }

	public virtual void releaseResource()
	{
        enabled = false;
	}

	public virtual void startClip()
	{
        resource.SetAllNPCStoryMode(true);
        SceneChaMgr.SetAllPCStoryMode(true);
        SceneChaMgr.SetAllPCHPVisible(false);
        StateControl.Instance.finger.SetPCsControllable(false);
		enabled = true;
	}

	protected virtual void updateClip()
	{
	}

	public virtual bool skipClip()
	{
        return enableSkip;
	}

    /// <summary>
    /// Setting isClipEnded and disabling the clip stops further updateClip calls.
    /// </summary>
    protected virtual void SetClipEnded()
    {
        isClipEnded = true;
        enabled = false;
    }

    /// <summary>
    /// BP and EP grow only while the current value is below its maximum from formula row 401
    /// (param2 for BP, param1 for EP). The check gates the add but does not clamp the result, so bp
    /// 9, max 10, addNum 5 gives 14. Without that row the maximum is 0. Money is added with no
    /// limit.
    /// </summary>
    protected void AddEPBPMoney(int addNum)
    {
        int result = 0;
        if (eventType == GameEventType.ADD_BP) {
            float maxBPNum = 0f;
            FormulaRow row = TableManager.GetItem<FormulaTable, FormulaRow>(401);
            if (row != null) {
                maxBPNum = row.param2;
            }
            
            if (PlayerData.instance.bp < maxBPNum) {
                result = PlayerData.instance.bp + addNum;
                if (PlayerData.instance.bp != result) {
                    PlayerData.instance.bp = result;
                }
            }
        } else if (eventType == GameEventType.ADD_EP) {
            float maxEPNum = 0f;
            FormulaRow row = TableManager.GetItem<FormulaTable, FormulaRow>(401);
            if (row != null) {
                maxEPNum = row.param1;
            }
            
            if (PlayerData.instance.ep < maxEPNum) {
                result = PlayerData.instance.ep + addNum;
                if (PlayerData.instance.ep != result) {
                    PlayerData.instance.ep = result;
                }
            }
        } else if (eventType == GameEventType.ADD_MONEY) {
            PlayerData.instance.money += addNum;
        }
    }
}
