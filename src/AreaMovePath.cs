/*
 * Moves the party and the camera from this area's anchor to the next area's anchor, either by
 * running them there over 1.25 s or by jumping. Reset derives the camera path from this transform
 * and the object named by MapData.AreaNext, and may copy it to the character path at ground
 * height. StartMoveNext gathers the PCs around the start or resumes from where the last run stood,
 * then starts RunToNext or TeleportToNext without waiting; both end by calling
 * StateControl.Instance.AlreadyInNextArea. The two static positions are shared by every instance
 * and record how far the last run got.
 */
using UnityEngine;
using System.Collections;

public class AreaMovePath : MonoBehaviour 
{
	public Vector3 chaStart = Vector3.zero;
	public Vector3 chaEnd = Vector3.zero;
	public Vector3 camStart = Vector3.zero;
	public Vector3 camEnd = Vector3.zero;
	[HideInInspector]
	public bool bRunToNext = true;
	/// <summary>
	/// Zero means no recorded position; StartMoveNext ignores a zero value, and
	/// ClearLastStartPosData resets both fields to it.
	/// </summary>
	private static Vector3 lastCamStartPos = Vector3.zero;
	private static Vector3 lastChaStartPos = Vector3.zero;

	public static void ClearLastStartPosData()
	{
		lastCamStartPos= Vector3.zero;
		lastChaStartPos = Vector3.zero;
	}

	void OnDestroy()
	{
		StopAllCoroutines();
	}

	public void InitializePath()
	{
		// True when the character path is shorter than 1 unit (squared distance below 1) or both
		// of its ends lie within 1 unit of the camera ends, as with the default all-zero points;
		// Reset then rebuilds it from the camera path.
		bool enableUpdate = (Vector3.SqrMagnitude(chaStart - chaEnd) < 1 
		                     || ( (Vector3.SqrMagnitude((camStart - chaStart)) < 1)
					    && Vector3.SqrMagnitude((camEnd - chaEnd))  < 1));
		Reset(enableUpdate);
	}
	public void Reset(bool enableUpdatePos)
	{
		camStart = this.transform.position;
		string nextAreaName = MapData.AreaNext(this.name);
		GameObject go = GameObject.Find(nextAreaName);
		if (go != null)
		{
			camEnd = go.transform.position;
		}
		else 
		{
			// Without a next area the camera path has zero length, so RunToNext has no camera
			// distance to cover.
			camEnd = camStart;
		}
		
		if (enableUpdatePos)
		{
			chaStart = camStart;
			chaStart.y = 0.05f;		//角色初始位置不能比陷阱图片高
			chaEnd = camEnd;
			chaEnd.y = 0.05f;		//角色初始位置不能比陷阱图片高
		}
	}
	
	void OnDrawGizmosSelected() 
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(chaStart, 0.5f);
		Gizmos.DrawSphere(chaEnd, 0.5f);
		Gizmos.color = Color.white;
		Gizmos.DrawLine(chaStart, chaEnd);
	}
	
	public IEnumerator StartMoveNext(bool isCurAreaEmptyEvent, bool isNextAreaEmptyEvent)
	{
		iTween.Stop(StateControl.mainCamTrans.gameObject);
		
		AmbientManager.RegisterDefaultColor();
		// Both ends get the same offset, so the path keeps its direction and length.
		chaStart += DefConst.gatherCenterOffset;
		chaEnd += DefConst.gatherCenterOffset;
		
		if (isCurAreaEmptyEvent == false)
		{
			yield return StartCoroutine(GatherPlayer());
		}
		else
		{
			// When the current area had no event, the party is not gathered and instead resumes
			// from the last run's recorded positions.
			if(lastChaStartPos != Vector3.zero)
			{
				chaStart = lastChaStartPos;
			}
			if(lastCamStartPos != Vector3.zero)
			{
				camStart = lastCamStartPos;
			}
		}
		
		// These coroutines are started, not awaited, so StartMoveNext finishes before the move is
		// over.
		if (bRunToNext)
			StartCoroutine(RunToNext(isCurAreaEmptyEvent, isNextAreaEmptyEvent));
		else
			StartCoroutine(TeleportToNext());
	}
	
	IEnumerator GatherPlayer()
	{
		int pcIndex = 0;
		PCControl pc = null;

		PCPosOffset.Instance.ClearOffsetMap();

		// Speeds are saved and restored by PC index, so SceneChaMgr.PcNum must not change during
		// the gather.
		float[] originalSpeed = new float[SceneChaMgr.PcNum];
		float tarSpeed = 4.5f;

		Vector3 fromPos = Vector3.zero;
		Vector3 targetPos = Vector3.zero;
		for (pcIndex = 0; pcIndex < SceneChaMgr.PcNum; ++pcIndex)
		{
			pc = SceneChaMgr.GetPC(pcIndex);
			originalSpeed[pcIndex] = pc.CurAttri.MSpd;
			pc.CurAttri.MSpd = tarSpeed;
			fromPos = pc.MyTrans.position;
			targetPos = PCPosOffset.Instance.GetPlayerPosition(pcIndex, chaStart, fromPos);

			float disSqr = (targetPos - fromPos).sqrMagnitude;
			// PCs already within about 0.32 units (squared 0.1) of their slot are not ordered to
			// move.
			if (disSqr > 0.1f)
			{
				pc.ActionMove(targetPos);
			}
		}

		bool allset = false;
		do
		{
			// Waits at least one frame, then repeats each frame until no PC is in the Move action.
			yield return 0;

			allset = true;
			for (int s = 0; s < SceneChaMgr.PcNum; ++s)
			{
				if (SceneChaMgr.GetPC(s).ActionNow == ChaAction.Move)
				{
					allset = false;
					break;
				}
			}
		}
		while (allset == false);

		PCControl curPC = null;
		for (int s = 0; s < SceneChaMgr.PcNum; ++s)
		{
			curPC = SceneChaMgr.GetPC(s);
			curPC.CurAttri.MSpd = originalSpeed[s];

			// Records each PC's final offset from chaStart so later placement keeps the formation.
			PCPosOffset.Instance.ResetOffsetPos(s, curPC.MyTrans.position - chaStart);
		}
	}
	
	IEnumerator RunToNext (bool isCurAreaEmptyEvent, bool isNextAreaEmptyEvent)
	{
		SceneChaMgr.SetAllPCStoryMode(true);
		int chaIndex = 0;
		bool isAllPCRunning = true;
		for (chaIndex = 0; chaIndex < SceneChaMgr.PcNum; ++chaIndex)
		{
			PCControl curCha = SceneChaMgr.GetPC(chaIndex);
			if (curCha == null) continue;
			if (!curCha.Performer.IsPerformingMove())
			{
				isAllPCRunning = false;
				curCha.Performer.ReSampleMove();
			}
			curCha.Performer.PerformMove();
		}
		
		// The 0.1 s pause is skipped only when the current area had no event and every PC was
		// already performing a move.
		if (isCurAreaEmptyEvent == false || isAllPCRunning == false)
			yield return new WaitForSeconds(0.1f);
		
		Transform camTrans = StateControl.CameraSpot;
		
		PCPosOffset.Instance.FaceToTargetPos(chaEnd);
		
		Vector3 camMovVec = camEnd - camStart;
		float camTotalDistance = camMovVec.magnitude;
		// Both paths last 1.25 s, so speed scales with distance: a 10-unit camera path moves at 8
		// units per second.
		float camSpeed = camTotalDistance / 1.25f;
		
		Vector3 chaMovVec = camMovVec;
		float chaTotalDistance = camTotalDistance;
		float chaSpeed = camSpeed;
		// The character path gets its own vector and speed only when it differs from the camera
		// path; both still take 1.25 s.
		if (chaStart != camStart || chaEnd != camEnd)
		{
			chaMovVec = chaEnd - chaStart;
			chaTotalDistance = chaMovVec.magnitude;
			chaSpeed = chaTotalDistance / 1.25f;
		}
		
		float curCamDistance = 0;
		float curChaDistance = 0;
		while (curChaDistance < chaTotalDistance || curCamDistance < camTotalDistance)
		{
			if (curCamDistance < camTotalDistance)
			{
				curCamDistance += camSpeed * Time.deltaTime;
				// Progress goes into the static fields each frame, and a later StartMoveNext with
				// an empty current area resumes from there.
				lastCamStartPos = camStart + camMovVec.normalized * curCamDistance;
				camTrans.position = lastCamStartPos;
			}
			
			if (curChaDistance < chaTotalDistance)
			{
				curChaDistance += chaSpeed * Time.deltaTime;
				lastChaStartPos = chaStart + chaMovVec.normalized * curChaDistance;
				for (chaIndex = 0; chaIndex < SceneChaMgr.PcNum; ++chaIndex)
				{
					PCControl curCha = SceneChaMgr.GetPC(chaIndex);
					if (curCha == null) continue;
					// Each PC is placed by its index relative to the same moving centre.
					PCPosOffset.Instance.SetPlayerOffsetPos(chaIndex, lastChaStartPos);
				}
			}
			
			yield return 0;
		}
		
		if (isNextAreaEmptyEvent == false)	//下一块不是空地的话，需要重新设置Idle动画，恢复移动控制
		{			
			SceneChaMgr.SetAllPCStoryMode(false);
			for (chaIndex = 0; chaIndex < SceneChaMgr.PcNum; ++chaIndex)
			{
				PCControl curCha = SceneChaMgr.GetPC(chaIndex);
				if (curCha == null) continue;
				curCha.Performer.ReSampleIdle();
				curCha.Performer.PerformIdle();
			}
		}
		
		StateControl.Instance.AlreadyInNextArea();
	}
	
	IEnumerator TeleportToNext ()
	{
		UIFacade.InGameUI.ShowSkipMask();
		// One frame passes with the skip mask shown before memory is freed and everything jumps.
		yield return 0;
		Mars.UjUtils.MemFree(Mars.UjUtils.eMemFree.AreaSwitch);
		
		StateControl.CameraSpot.position = camEnd;

		PCControl curCha = null;
		for (int chaIndex = 0; chaIndex < SceneChaMgr.PcNum; ++chaIndex)
		{
			curCha = SceneChaMgr.GetPC(chaIndex);
			if (curCha == null) continue;
			PCPosOffset.Instance.SetPlayerOffsetPos(chaIndex, chaEnd);
		}
		PCPosOffset.Instance.FaceNextArea(StateControl.curAreaIndex);
		yield return 0;
		StateControl.Instance.AlreadyInNextArea();
	}
}
