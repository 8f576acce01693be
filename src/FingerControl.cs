/*
 * Turns touches on the world into character selection, drag lines and move or attack orders while
 * the game is in its in-game process. Each frame, Update casts a ray from the touch through
 * inputCamera. The layer mask depends on whether a character is selected and whether a drag has
 * started. A touch that begins picks a character, a held touch draws the SelectLine to a ground
 * point or a target, and a release issues the order. SetMovePoint and the CountDown coroutine
 * share movePointCountDown to show the move marker for a short time.
 */
using UnityEngine;
using EldaTor;

public class FingerControl : MonoBehaviour {
	/// <summary>
	/// Static, so one value governs every instance; while false, a touch that begins on a
	/// non-player character is ignored.
	/// </summary>
	public static bool EnableSelectEnemy = false;
	
	public Transform	movePointPrefab;
	public int			touchID = 0;
	public Camera		inputCamera;
	public SelectLine	selectLine;
	
	private IChaControl	selectingCha = null;
	private IChaControl	targetCha = null;
	private IChaControl	lastTargetCha = null;
	private Transform	MovePoint = null;
	
	private Ray			inputRay;
	private RaycastHit	inputRayHit;
	
	private bool		bolIsHitNow = false;
	private bool		bIsDraging = false;
	/// <summary>
	/// Seconds left before the move marker is parked away; above zero means a CountDown coroutine
	/// is running.
	/// </summary>
	private float		movePointCountDown = 0;
	
	public IChaControl SelectingCha{
		set{
			selectingCha = value;
		}
		get{
			return selectingCha;
		}
	}
	
	/// <summary>
	/// Set while a touch is over NGUI, so the rest of that touch never reaches the world.
	/// </summary>
	private bool bIsLastTouchedUI = false;

    void OnDestroy()
    {
        if (MovePoint != null)
        {
            GameObject.Destroy(MovePoint.gameObject);
            MovePoint = null;
        }

        selectingCha = null;
        targetCha = null;
        lastTargetCha = null;
    }

	// Update is called once per frame
	void Update (){
        if (MainBaseBehaviour.procMgr != null && MainBaseBehaviour.procMgr.curProcID != eProcID.InGame) return;

		if(HandleTouchOnNGUI()){
			selectLine.Hide();
			bIsLastTouchedUI = true;
			return;
		}
		
		if(GameInputHelper.GetTouchCount() == 0){
			bIsLastTouchedUI = false;
			return ;
		}
		
		// After a UI touch, world input resumes only when touch 0 enters its Began phase; holding
		// or lifting the old touch is ignored.
		if(bIsLastTouchedUI){
			if(GameInputHelper.IsTouchDown(0)){
				bIsLastTouchedUI = false;
			}
			else{
				return;
			}
		}
		
		inputRay = inputCamera.ScreenPointToRay(GameInputHelper.GetScreenPosition(touchID));
		
		bolIsHitNow = false;
		// Rays reach 40 units. With nothing selected, only character layers can be hit, and the
		// previous target's selection is cleared first.
		if (selectingCha == null){
			selectLine.Hide();
			if (lastTargetCha != null){
				lastTargetCha.SetSelected(false);
			} 
			
			if (EnableSelectEnemy == true)
			{
				bolIsHitNow = Physics.Raycast(inputRay, out inputRayHit, 40, (1<<LayerDefines.InputPlayerLayer)|(1<<LayerDefines.InputEnemyLayer));
			}
			else 
			{
				bolIsHitNow = Physics.Raycast(inputRay, out inputRayHit, 40, (1<<LayerDefines.InputPlayerLayer));
			}
		}
		else if (!bIsDraging){
			bolIsHitNow = Physics.Raycast(inputRay, out inputRayHit, 40, (1<<LayerDefines.InputPlayerLayer)|(1<<LayerDefines.InputEnemyLayer)|(1<<LayerDefines.GroundLayer));
		}
		else{
			// While dragging, the ground is always hittable, and a character layer is added only
			// for the legions the selected character's AI targets.
			int checkLayer = 1<<LayerDefines.GroundLayer;
			
			for(int i = 0; i < selectingCha.AI.TargetLegions.Length; ++i){
				if(selectingCha.AI.TargetLegions[i] == CharacterLegion.Enemy){
					checkLayer |= (1<<LayerDefines.InputEnemyLayer);
				}
				else if(selectingCha.AI.TargetLegions[i] == CharacterLegion.Player){
					checkLayer |= (1<<LayerDefines.InputPlayerLayer);
				}
			}
			
			bolIsHitNow = Physics.Raycast(inputRay, out inputRayHit, 40, checkLayer);
		}
		
		if (bolIsHitNow){
			if (GameInputHelper.IsTouchDown(touchID)){
				// A began touch on a character switches the selection to it, deselecting the old
				// one; a hit without a character keeps the current selection.
				targetCha = null;
				IChaControl tempEnemy = GetCharacterFromCollier(inputRayHit.collider);
				if (tempEnemy != null){
					if (EnableSelectEnemy == false && tempEnemy.Legion != CharacterLegion.Player)
					{
						return;
					}
					if (selectingCha != tempEnemy){
						if (selectingCha != null){
							selectingCha.SetSelected(false);
						}
						tempEnemy.SetSelected(true);
						selectingCha = tempEnemy;
					}
				}
			}
			else if (GameInputHelper.IsKeepingTouch(touchID)){
				// A held touch draws the line: blue to a point when no character is under it,
				// green to a player target, red to any other legion the AI may target.
				if(selectingCha != null && !selectingCha.IsDead){
					targetCha = GetCharacterFromCollier(inputRayHit.collider);
					// Dragging back over the selected character changes nothing this frame.
					if(targetCha == selectingCha){
						return;
					}
					
					bIsDraging = true;
					if(lastTargetCha != targetCha){
						if(lastTargetCha != null){
							lastTargetCha.ShowSelecting(false);
						}
						lastTargetCha = targetCha;
					}
					
					if(targetCha == null){
						selectLine.Set(selectingCha.MyTrans.position, selectingCha.MySelectRing.Radius, 
							inputRayHit.point, 0, true, ChaSelectingType.Blue);
					}
					else if(selectingCha.AI.IsTargetLegion(targetCha.Legion)){
						if(targetCha.Legion == CharacterLegion.Player){
							selectLine.Set(selectingCha.MyTrans.position, selectingCha.MySelectRing.Radius, 
								targetCha.MyTrans.position, targetCha.MySelectRing.Radius, false, ChaSelectingType.Green);
						}
						else{
							selectLine.Set(selectingCha.MyTrans.position, selectingCha.MySelectRing.Radius, 
								targetCha.MyTrans.position, targetCha.MySelectRing.Radius, false, ChaSelectingType.Red);
						}
						
						targetCha.ShowSelecting(true);
					}
				}
				else {
					ClearAllSelection();
					return;
				}
			}
			else if (GameInputHelper.IsTouchUp(touchID)){
				// On release, a null target sends the selected character to the hit point and
				// shows the marker there; a target of an allowed legion is attacked instead.
				selectLine.Hide();
				if (selectingCha == null){
					return;
				}
				
				selectingCha.AI.TempStopUpdateAI = true;
				bIsDraging = false;
				
                if (targetCha == null){
                    Vector3 hitPoint = inputRayHit.point;
                    
					selectingCha.ActionMove(hitPoint);
                    SetMovePoint(hitPoint);
                    return;
                }
                else{
					if(targetCha != selectingCha){
						targetCha.ShowSelecting(false);
						
						if(selectingCha.AI.IsTargetLegion(targetCha.Legion)){
							selectingCha.ActionAttack(targetCha);
							return;
						}
					}
                }
			}
		}
	}
    
    /// <summary>
    ///判斷是否觸控到UI
    /// </summary>
    /// <returns>
    /// True:有觸控到UI 
    /// False:未觸控到 
    /// </returns>
    public static bool HandleTouchOnNGUI()
    {
		return UICamera.isOverUI;
    }

    /// <summary>
    /// Returns the character named by a FingerColliderPoint on the collider, or null when the
    /// collider or that component is absent.
    /// </summary>
    private IChaControl GetCharacterFromCollier(Collider collider)
    {
        IChaControl cha = null;
        if (collider != null)
        {
            FingerColliderPoint finger = collider.GetComponent<FingerColliderPoint>();
            if (finger != null)
            {
                cha = finger.tar;
            }
        }

        return cha;
    }
	/// <summary>
	/// The marker is created once and reused. The timer is set to 1.5 s on each call, so calls 1 s
	/// apart keep it visible until 1.5 s after the last call.
	/// </summary>
	private void SetMovePoint(Vector3 point){
		if (MovePoint == null){
			MovePoint = Instantiate(movePointPrefab, point, Quaternion.identity) as Transform;
		}
		
		MovePoint.position = point;
		
		if (movePointCountDown <= 0){
			StartCoroutine(CountDown());
		}
		movePointCountDown = 1.5f;
	}
	
	System.Collections.IEnumerator CountDown(){
		movePointCountDown = 1.5f;
		while (movePointCountDown > 0){
			movePointCountDown -= Time.deltaTime;
			yield return 0;
		}
		
		// Moves the marker far above the scene rather than destroying it, so SetMovePoint can
		// reuse it.
		MovePoint.position = Vector3.up * 5000;
	}
	
	/// <summary>
	/// Deselects every live PC but leaves lastTargetCha and bIsDraging unchanged.
	/// </summary>
	public void ClearAllSelection(){
		selectingCha = null;
		selectLine.Hide();
		
		for (int i = 0; i < SceneChaMgr.PcNum; i++){
			SceneChaMgr.GetPC(i).SetSelected(false);
		}
	}

    public void SetPCsControllable(bool controllable)
    {
        // Acts only when the state changes. Disabling the component stops Update; enabling it
        // hides the line and clears NGUI's hovered and fall-through objects.
        if (enabled != controllable)
        {
            if (controllable)
            {
                selectLine.Hide();
            }

            if (controllable)
            {
                UICamera.hoveredObject = null;
                UICamera.fallThrough = null;
            }

            enabled = controllable;
        }
    }
}
