/*
 * Runs a coin-purchase window. The proc owns one UIAddmoney window, shows and hides it, and
 * listens for the buy-money network reply and for purchase-count updates. Clicking the change
 * button sends a BUY_MONEY request and shows a waiting overlay. When the reply arrives, the proc
 * refreshes the price, plays the pig animation and coin effects with the granted amount, and
 * clears the overlay. The proc's successType picks which rate sprite and which coin effect play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using EldaTor;

public class ProcAddmoney : ProcBase
{
	/// <summary>
	/// The proc's only window. It holds references found by path in V_Create, so renaming prefab
	/// children breaks those lookups.
	/// </summary>
	public class UIAddmoney : WndBase
	{
		ProcAddmoney procAddmoney;
		GameObject bgObj;
		GameObject cancelBtn;
		GameObject addmoneyCtrl;
		GameObject showRateCtrl;
		SpriteNumber spriteNumber;
		GameObject addBtn;
		UILabel freeLabel;
		GameObject gemCtrl;
		UILabel gemLabel;
		UILabel helpLabel;
		UILabel qaLabel;
		GameObject maskSpriteObj;
		Animator pigAnime;
		/// <summary>
		/// The formula table is fetched once, when the window is constructed, and reused by every
		/// initInfo call.
		/// </summary>
		FormulaTable formulaTable = TableManager.GetTable <FormulaTable>() as FormulaTable;

		public UIAddmoney(ProcBase proc) : base(proc) {
			base._prefabName = "UIAddmoney";
			base._pixelPerfect = false;
		}
		
		override protected void V_Create() {
			bgObj = _panelTransform.Find("BGSprite").gameObject;
			cancelBtn = _panelTransform.Find("Main/Btn_cancel").gameObject;
			addmoneyCtrl = _panelTransform.Find("GetNumber").gameObject;
			showRateCtrl = _panelTransform.Find("Main/ShowRate").gameObject;
			spriteNumber = _panelTransform.Find("GetNumber").GetComponent<SpriteNumber>();
			addBtn = _panelTransform.Find("Main/Btn_Change").gameObject;
			freeLabel = _panelTransform.Find("Main/Btn_Change/Label_free").GetComponent<UILabel>();
			gemCtrl = _panelTransform.Find("Main/Btn_Change/Label_gem").gameObject;
			gemLabel = _panelTransform.Find("Main/Btn_Change/Label_gem/Label").GetComponent<UILabel>();	
			
			helpLabel = _panelTransform.Find("Main/Label_help1").GetComponent<UILabel>();
			qaLabel = _panelTransform.Find("Main/Label_getmoney").GetComponent<UILabel>();
			pigAnime = _panelTransform.Find("Main/Sprite_money").GetComponent<Animator>();

			maskSpriteObj = _panelTransform.Find("Main/Collider_block").gameObject;


			procAddmoney = proc as ProcAddmoney;
			
			pigAnime.enabled = false;
			maskSpriteObj.SetActive(false);
		}
		
		override protected void V_postVisible(bool isVisible)
		{
			if (isVisible)
			{
				// Hides any amount left from an earlier purchase before the price is recomputed
				// for the current purchase count.
				addmoneyCtrl.SetActive(false);
				initInfo(PlayerData.instance.buyMoneyCount);
			}
		}
		
		override protected bool V_OnNguiWndEvent( aNguiEvent e)
		{
			// Every event is reported as handled, including ones that match no branch.
			bool isCatched = true;

			if (e.eventType == NguiEventType.onClick)
			{	
				if (e.fromGameObj.Equals(cancelBtn))
				{
					visible = false;
				}
				else if (e.fromGameObj.Equals(addBtn))
				{
					// The waiting overlay shown next stays up until V_onNetReplySubjectNotify
					// handles the buy-money reply.
					NetRequest.instance.requestCommand( CommandType.BUY_MONEY ,0, true);
					MainBaseBehaviour.procMgr.showWaiting( true);
				}
			}
			else if (e.eventType == NguiEventType.onPress)
			{
				if (e.fromGameObj.Equals(bgObj))
				{
					visible = false;
				}
			}

			return isCatched;
		}

		override protected void V_ProcessLabel()
		{
			SetUILabel( "Main/Btn_Change/Label_free", TableManager.GetString(89));	// 免費
			
			SetUILabel( "Main/Label_title", TableManager.GetString(87));	// 獲得金幣
		}

		void playTween()
		{
			addmoneyCtrl.transform.GetComponent<TweenPosition>().ResetToBeginning();
			addmoneyCtrl.transform.GetComponent<TweenAlpha>().ResetToBeginning();
			addmoneyCtrl.transform.GetComponent<TweenPosition>().PlayForward();
			addmoneyCtrl.transform.GetComponent<TweenAlpha>().PlayForward();

			// Only values 1 to 4 match a sprite. For example, successType 3 shows Sprite03 and
			// hides Sprite01, Sprite02 and Sprite04. A value above 4 hides all four but still
			// activates ShowRate.
			if (procAddmoney.successType == 0)
				showRateCtrl.SetActive(false);
			else
			{
				for (int i=1; i<=4; i++)
				{
					if (i == procAddmoney.successType)
					{
						showRateCtrl.transform.Find("Sprite0"+i).gameObject.SetActive(true);
						showRateCtrl.GetComponent<TweenPosition>().ResetToBeginning();
						showRateCtrl.GetComponent<TweenPosition>().PlayForward();
						showRateCtrl.GetComponent<TweenAlpha>().ResetToBeginning();
						showRateCtrl.GetComponent<TweenAlpha>().PlayForward();
						showRateCtrl.GetComponent<TweenScale>().ResetToBeginning();
						showRateCtrl.GetComponent<TweenScale>().PlayForward();
					}
					else
					{
						showRateCtrl.transform.Find("Sprite0"+i).gameObject.SetActive(false);
					}
				}
				showRateCtrl.SetActive(true);
			}
		}

		/// <summary>
		/// Starts the reward presentation. The pig animation plays, the collider block stays active
		/// until the coin effect stops, and num is written to the sprite number.
		/// </summary>
		public void showMeTheMoney(int num)
		{
			pigAnime.enabled = true;
			pigAnime.Play(0);
			maskSpriteObj.SetActive(true);
			// The coroutine runs on Main.Instance. It yields a single frame before showing the
			// effect and amount.
			Main.Instance.StartCoroutine( WaitAndCallback( pigAnime.GetCurrentAnimatorStateInfo(0).length ) );
				
			spriteNumber.SetNum(num);
			// When the amount's position tween finishes, onFinished hides the amount display
			// again.
			EventDelegate.Add(addmoneyCtrl.transform.GetComponent<TweenPosition>().onFinished, this.onFinished);

			if (gDefines.GameMode == gDefines.eGameMode.Develop)
				qaLabel.text = "金額:" + num + " / 倍率類型(0~4):" + procAddmoney.successType;
			else
				qaLabel.text = string.Empty;
		}

		private IEnumerator WaitAndCallback( float waitTime )
		{
			yield return 0;

			GameObject fxObj = null;
			// 0, 1 and any value outside 0 to 4 use CoinFx01. 2 and 3 use CoinFx02. 4 uses
			// CoinFx04.
			switch( procAddmoney.successType )
			{
				case 0:
				case 1:
				default:
					fxObj = _panelTransform.Find("CoinFx01").gameObject;
					break;
				case 2:
				case 3:
					fxObj = _panelTransform.Find("CoinFx02").gameObject;
					break;
				case 4:
					fxObj = _panelTransform.Find("CoinFx04").gameObject;
					break;
			}

			fxObj.SetActive( true );



			addmoneyCtrl.SetActive(true);
			playTween();

			// A second coroutine watches the chosen effect and resets the window once it stops.
			Main.Instance.StartCoroutine( OnFinish( fxObj ) );
		}

		private IEnumerator OnFinish( GameObject uiEffectObj )
		{
			// Polls once per frame. Cleanup waits until every particle system under the effect
			// reports stopped.
			while( allEffectStopped( uiEffectObj ) == false )
			{
				yield return 0;
			}

			showRateCtrl.SetActive( false );
			maskSpriteObj.SetActive( false );
			uiEffectObj.SetActive( false );
			pigAnime.enabled = false;

		}

		public bool allEffectStopped( GameObject uiEffectObj )
		{
			// A null or destroyed object counts as not stopped. An object with no particle systems
			// counts as stopped.
			if( (bool)uiEffectObj == false )
			{
				return false;
			}
			bool isStopped = true;
			var ps = uiEffectObj.GetComponentsInChildren<ParticleSystem>();
			for( int i = 0; i < ps.Length; ++i )
			{
				if( ps[i] != null )
				{
					isStopped &= ps[i].isStopped;
				}
				else
				{
					// A missing entry also counts as still playing.
					isStopped = false;
				}
			}
			return isStopped;
		}
		
		void onFinished()
		{
			addmoneyCtrl.SetActive(false);
		}

		/// <summary>
		/// Sets the button for the next purchase. The first purchase, with curCount 0, is free.
		/// Later ones cost gemRow.param1 * param2^(curCount-1) gems. For example, param1 10, param2
		/// 2 and curCount 3 give 10*4 = 40, shown as "x 40".
		/// </summary>
		public void initInfo(int curCount)
		{
			FormulaRow coinRow = formulaTable.GetItem(415);
			FormulaRow gemRow = formulaTable.GetItem(416);
			float offeredCoins = 0;
			float ptTemp = 0;
			if (curCount == 0)
			{
				freeLabel.enabled = true;
				gemCtrl.SetActive(false);
			}
			else
			{
				freeLabel.enabled = false;
				gemCtrl.SetActive(true);
				ptTemp = System.Convert
					.ToSingle(
				          gemRow.param1 * System.Math.Pow(gemRow.param2, curCount - 1));
				// The cost is truncated toward zero, so 40.9 shows as 40.
				gemLabel.text = "x " + ((int)ptTemp).ToString();
			}
			
			// Coins offered are (param1 + level*param2) * param4. For example, 100 + 5*20 = 200,
			// times 1.5 gives 300.
			offeredCoins = (float)(coinRow.param1 + (PlayerData.instance.level * coinRow.param2)) * (float)coinRow.param4;
			helpLabel.text = string.Format(TableManager.GetString(88), offeredCoins.ToString());
			
			if (gDefines.GameMode == gDefines.eGameMode.Develop)
			{
				qaLabel.enabled = true;
				// In develop mode the QA label is shown with a placeholder until showMeTheMoney
				// writes the real amount and rate type.
				qaLabel.text = "0/0";
			}
			else
			{
				qaLabel.enabled = false;
			}
		}
	}
	
	private UIAddmoney _uiAddmoney;
	/// <summary>
	/// Read by the window when it chooses the rate sprite and coin effect.
	/// </summary>
	int _successType;
	public int successType{
		get{return _successType;}
		set{_successType = value;}
	}

	public ProcAddmoney()
	{
	}

	
	protected override void V_Proc_Create()
	{
		// The flag is on only while the first window is added.
		bEnableAddWnd = true;	// 一開始的wnd,要一併 create
		_uiAddmoney = new UIAddmoney(this);
		AddWnd(DefWndNameID.UI_ADD_MONEY, _uiAddmoney);
		bEnableAddWnd = false;
	}

	protected override void V_Create_End()
	{
		_uiAddmoney.visible = false;
		
		// Subscribes to the buy-money reply. ObserverLinker_Destroy in V_Proc_Destroy ends that
		// link.
		attachNetReplyObserver( Mars.NetReplyCollect.GetReplySubject( eNetCmd.NC_BUY_MONEY_REPLY ).observer );	
		
		// Must be paired with the Unregister in V_Proc_Destroy.
		PlayerData.instance.gameDataUpdater.Register (eGameDataUpdate.ON_UPDATE_BUY_MONEY_COUNT, localGameUpdater);
	}

	protected override void V_Proc_Destroy()
	{
		ObserverLinker_Destroy();
		
		PlayerData.instance.gameDataUpdater.Unregister (eGameDataUpdate.ON_UPDATE_BUY_MONEY_COUNT, localGameUpdater);

		_uiAddmoney = null;
	}
	
	//--------------------------------
	// 實作 Observer 介面
	//--------------------------------
	protected override void V_onNetReplySubjectNotify( Mars.Subject suject, eSubjectKind notifyKind, ArrayList args)
	{
		switch (notifyKind)
		{
			case eSubjectKind.ON_BUY_MONEY_REPLY:	// 購買加點更新
			{
			 	// The price is refreshed before the amount is shown, so the button shows the cost
			 	// of the next purchase. args[0] is the granted amount.
			 	_uiAddmoney.initInfo(PlayerData.instance.buyMoneyCount);
			 	_uiAddmoney.showMeTheMoney((int)args[0]);
			 	MainBaseBehaviour.procMgr.showWaiting(false);
			 	break;
			}
		}
	}

	/* ************************************************************************
	 * localGameUpdater
	 * ************************************************************************ */
	void localGameUpdater(eGameDataUpdate eventName, ArrayList args)
	{
		switch (eventName)
		{
			case eGameDataUpdate.ON_UPDATE_BUY_MONEY_COUNT:
				// Keeps the price current when the purchase count changes outside a reply.
				_uiAddmoney.initInfo(PlayerData.instance.buyMoneyCount);
				break;
		}
	}

	public void showAddmoneyWnd(bool isVisible)
	{
		_uiAddmoney.visible = isVisible;
	}
}
