/*
 * Post-battle damage report with four player rows and four enemy rows, switchable between hit and
 * hurt values. SetPCHeadIcon and SetEnemyChaData fill the rows, and UpdateDamageInfo computes the
 * numbers and bar ratios. Showing the window renders hit mode and, when enabled, starts a 5 s
 * auto-skip. The mode button flips the view and cancels the auto-skip; the hide button or back
 * press advances UIFacade.
 */
using UnityEngine;
using System.Collections;

using Mars;
using EldaTor;

public partial class ProcInGame : ProcBase
{
	class UIDamageInfo : WndBase
	{
		//============================================================================
		//public member
		//============================================================================
		public UIDamageInfo(ProcBase proc) : base(proc)
		{
			_pixelPerfect = false;
			_prefabName = "UIDPSShow_new";
		}
		
		protected override void V_Create()
		{
			// Four slots per side. Enemy rows start hidden and are revealed only by
			// SetEnemyChaData.
			uiPCInfoArray = new InGameDamageInfo[4];
			uiEnemyInfoArray = new InGameDamageInfo[4];
			pcInfoArray = new DamageInfo[4];
			
			Transform t = null;
			
			for(int i = 0; i < uiPCInfoArray.Length; ++i)
			{
				t = _panelTransform.Find("My/Head" + i);
				if(t != null)
				{
					uiPCInfoArray[i] = t.GetComponent<InGameDamageInfo>();
				}
			}
			
			for(int i = 0; i < uiEnemyInfoArray.Length; ++i)
			{
				t = _panelTransform.Find("Enemy/Head" + i);
				if(t != null)
				{
					uiEnemyInfoArray[i] = t.GetComponent<InGameDamageInfo>();
					uiEnemyInfoArray[i].Hide(true);
				}
			}
			
			swichModeBtnObj = _panelTransform.Find("Button").gameObject;
			swichModeBtnLabel = _panelTransform.Find("Button/Label").GetComponent<UILabel>();
			hideBtnObj = _panelTransform.Find("NoBtn").gameObject;
			modeLabel = _panelTransform.Find("Label_title").GetComponent<UILabel>();
		}
		
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if(e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj.Equals(swichModeBtnObj))
				{
					// Cancels the auto-skip timer once the player switches views.
					if(showResultStepRoutine != null)
					{
						Main.Instance.StopCoroutine(showResultStepRoutine);
					}

					bIsHitDamageInfoShowing = !bIsHitDamageInfoShowing;
					
					if(bIsHitDamageInfoShowing)
					{
						ShowHitDamageInfo();
					}
					else
					{
						ShowHurtDamageInfo();
					}

					return true;
				}
				else if(e.fromGameObj.Equals(hideBtnObj))
				{
					UIFacade.Instance.ShowNextUIMode();
					return true;
				}
			}
			
			return false;
		}

		protected override void V_postVisible(bool isVisible)
		{
			if(isVisible)
			{
				ShowHitDamageInfo();
				bIsHitDamageInfoShowing = true;

				// The auto-skip starts only when EnableAutoSkip left it on; it is on by default.
				if(enableAutoSkip)
				{
					showResultStepRoutine = WaitForAutoSkip();
					Main.Instance.StartCoroutine(showResultStepRoutine);
				}
			}
			else
			{
				// Hiding stops a pending auto-skip so it cannot advance from a hidden window.
				if(showResultStepRoutine != null)
				{
					Main.Instance.StopCoroutine(showResultStepRoutine);
				}
			}
		}
		
		protected override void V_ProcessLabel()
		{
			swichModeBtnLabel.text = TableManager.GetString(494);

			hitModeName = TableManager.GetString(495);
			hurtModeName = TableManager.GetString(496);

			SetUILabel("help/Label_money", TableManager.GetString(838));
		}

		public void HandleRetureInput()
		{
			UIFacade.Instance.ShowNextUIMode();
		}

		IEnumerator WaitForAutoSkip()
		{
			timePassed = 0f;
			while(timePassed < 5f)
			{
				timePassed += Time.deltaTime;
				yield return 0;
			}

			UIFacade.Instance.ShowNextUIMode();
		}

		public void EnableAutoSkip(bool enableState)
		{
			enableAutoSkip = enableState;
		}
		
		/// <summary>
		/// Rows without a PC attribute from GameFacade are hidden; the others get icon, name,
		/// force, stars, job and level.
		/// </summary>
		public void SetPCHeadIcon()
		{
			ChaAtrribute pcAttribute = null;
			for(int i = 0; i < uiPCInfoArray.Length; ++i)
			{
				pcAttribute = GameFacade.Instance.getPCAtrribute(i);
				if(pcAttribute == null)
				{
					uiPCInfoArray[i].Hide(true);
				}
				else
				{
					uiPCInfoArray[i].SetHeadIcon(GameFacade.Instance.getPCHeadIconName(i));
					uiPCInfoArray[i].SetChaName(pcAttribute.ChaName);
					uiPCInfoArray[i].SetForce(pcAttribute.ForceID);
					uiPCInfoArray[i].SetStarNum(pcAttribute.StarNum);
					uiPCInfoArray[i].SetJob((int)pcAttribute.Job);
					uiPCInfoArray[i].SetLevel(pcAttribute.Level);
				}
			}
		}
		
		/// <summary>
		/// Entries with no icon name are skipped, leaving that row hidden; entries past the fourth
		/// are ignored.
		/// </summary>
		public void SetEnemyChaData(DamageUIChaData[] chaData)
		{
			for(int i = 0; i < chaData.Length; ++i)
			{
				if(string.IsNullOrEmpty(chaData[i].iconName))
				{
					continue;
				}

				if(i < uiEnemyInfoArray.Length)
				{
					uiEnemyInfoArray[i].Hide(false);
					
					uiEnemyInfoArray[i].SetHeadIcon(chaData[i].iconName);
					uiEnemyInfoArray[i].SetChaName(chaData[i].chaName);
					uiEnemyInfoArray[i].SetForce(chaData[i].forceID);
					uiEnemyInfoArray[i].SetStarNum(chaData[i].starNum);
					uiEnemyInfoArray[i].SetJob(chaData[i].jobID);
					uiEnemyInfoArray[i].SetLevel(chaData[i].level);
				}
			}
		}
		
		/// <summary>
		/// One shared maximum spans enemies and players, so all bars use the same scale. With an
		/// enemy hit of 400 and player hits of 200 and 50, the maximum is 400 and the player bars
		/// are 0.5 and 0.125. A maximum of 0 gives bars of 0. The caller's enemy array is stored,
		/// and its percent fields are written into it.
		/// </summary>
		public void UpdateDamageInfo(DamageInfo[] enemyDamageInfo)
		{
			maxHitValue = 0f;
			maxHurtValue = 0f;
			
			if(enemyDamageInfo != null)
			{
				enemyInfo = enemyDamageInfo;
				
				for(int i = 0; i < enemyInfo.Length; ++i)
				{
					if(enemyInfo[i].hitDamage > maxHitValue)
					{
						maxHitValue = enemyInfo[i].hitDamage;
					}
					
					if(enemyInfo[i].hurtDamage > maxHurtValue)
					{
						maxHurtValue = enemyInfo[i].hurtDamage;
					}
				}
			}
			else
			{
				enemyInfo = null;
			}
			
			for(int i = 0; i < pcInfoArray.Length; ++i)
			{
				pcInfoArray[i].hitDamage = 0;
				pcInfoArray[i].hurtDamage = 0;
				
				// Each PC's HitValue and HurtValue are read and then reset to 0, so a second call
				// without new fighting reports zeros.
				PCControl pc = GameFacade.Instance.GetPC(i);
				if(pc != null)
				{
					pcInfoArray[i].hitDamage = pc.HitValue;
					if(pc.HitValue > maxHitValue)
					{
						maxHitValue = pc.HitValue;
					}
					pc.HitValue = 0;
					
					pcInfoArray[i].hurtDamage = pc.HurtValue;
					if(pc.HurtValue > maxHurtValue)
					{
						maxHurtValue = pc.HurtValue;
					}
					pc.HurtValue = 0;
				}
			}
			
			for(int i = 0; i < pcInfoArray.Length; ++i)
			{

				if(maxHitValue > 0)
				{
					pcInfoArray[i].hitPercent = pcInfoArray[i].hitDamage / maxHitValue;
				}
				else
				{
					pcInfoArray[i].hitPercent = 0f;
				}
				
				if(maxHurtValue > 0)
				{
					pcInfoArray[i].hurtPercent = pcInfoArray[i].hurtDamage / maxHurtValue;
				}
				else
				{
					pcInfoArray[i].hurtPercent = 0f;
				}
			}
			
			if(enemyInfo != null)
			{
				for(int i = 0; i < enemyInfo.Length; ++i)
				{
					if(maxHitValue > 0)
					{
						enemyInfo[i].hitPercent = enemyInfo[i].hitDamage / maxHitValue;
						
					}
					else
					{
						enemyInfo[i].hitPercent = 0f;
					}

					if(maxHurtValue > 0)
					{
						enemyInfo[i].hurtPercent = enemyInfo[i].hurtDamage / maxHurtValue;
					}
					else
					{
						enemyInfo[i].hurtPercent = 0f;
					}
				}
			}
		}
		
		/// <summary>
		/// Hidden rows are skipped, and enemy rows beyond the stored data keep their previous
		/// numbers.
		/// </summary>
		private void ShowHitDamageInfo()
		{
			modeLabel.text = hitModeName;

			for(int i = 0; i < uiPCInfoArray.Length; ++i)
			{
				if(!uiPCInfoArray[i].IsHiding)
				{
					uiPCInfoArray[i].SetDamageNum(pcInfoArray[i].hitDamage);
					
					uiPCInfoArray[i].SetDamageBar(pcInfoArray[i].hitPercent);
				}
			}
			
			for(int i = 0; i < uiEnemyInfoArray.Length; ++i)
			{
				if(!uiEnemyInfoArray[i].IsHiding && enemyInfo != null && i < enemyInfo.Length)
				{
					uiEnemyInfoArray[i].SetDamageNum(enemyInfo[i].hitDamage);
					
					uiEnemyInfoArray[i].SetDamageBar(enemyInfo[i].hitPercent);
				}
			}
		}
		
		/// <summary>
		/// Same as ShowHitDamageInfo but with hurt values and ratios.
		/// </summary>
		private void ShowHurtDamageInfo()
		{
			modeLabel.text = hurtModeName;
			
			for(int i = 0; i < uiPCInfoArray.Length; ++i)
			{
				if(!uiPCInfoArray[i].IsHiding)
				{
					uiPCInfoArray[i].SetDamageNum(pcInfoArray[i].hurtDamage);
					
					uiPCInfoArray[i].SetDamageBar(pcInfoArray[i].hurtPercent);
				}
			}
			
			for(int i = 0; i < uiEnemyInfoArray.Length; ++i)
			{
				if(!uiEnemyInfoArray[i].IsHiding && enemyInfo != null && i < enemyInfo.Length)
				{

					uiEnemyInfoArray[i].SetDamageNum(enemyInfo[i].hurtDamage);
					
					uiEnemyInfoArray[i].SetDamageBar(enemyInfo[i].hurtPercent);
				}
			}
		}
		
		//============================================================================
		//private memeber
		//============================================================================
		private InGameDamageInfo[] uiPCInfoArray;
		private InGameDamageInfo[] uiEnemyInfoArray;
		private GameObject swichModeBtnObj;
		private GameObject hideBtnObj;
		private UILabel swichModeBtnLabel;
		
		private UILabel modeLabel;
		
		private DamageInfo[] pcInfoArray;
		private DamageInfo[] enemyInfo;
		
		private string hitModeName = string.Empty;
		private string hurtModeName = string.Empty;		
		/// <summary>
		/// Tracks which view is shown so the mode button can flip it.
		/// </summary>
		private bool bIsHitDamageInfoShowing = true;
		
		private bool enableAutoSkip = true;
		
		private float maxHitValue;
		private float maxHurtValue;
		
		private float timePassed;
		private IEnumerator showResultStepRoutine;
	}
}
