/*
 * Result-screen buttons that jump back to other screens. ProcessLanguage fills their titles from
 * the string table, and ProcessInput maps each button to a procedure.
 */
using UnityEngine;
using System.Collections;

public class UIInGameResultOption : SubUIBase
{
	public GameObject heroDoorBtn;
	public GameObject upgradCardBtn;
	public GameObject teamBtn;
	public GameObject chipBtn;
	
	public override void ProcessLanguage()
	{
		SetUILabel("Sprite_Heredoor/Label_title", TableManager.GetString(868));
		SetUILabel("Sprite_Addcard/Label_title", TableManager.GetString(866));
		SetUILabel("Sprite_Team/Label_title", TableManager.GetString(867));
		SetUILabel("Sprite_Share/Label_title", TableManager.GetString(869));
	}
	
	/// <summary>
	/// Returns true only when the object is one of the four buttons and false for any other object.
	/// </summary>
	public override bool	ProcessInput(GameObject inputObj)
	{
		if(inputObj == heroDoorBtn)
		{
			UIFacade.InGameUI.BackToProc(eProcID.HeroDoor, null);
			return true;
		}
		else if(inputObj == upgradCardBtn)
		{
			UIFacade.InGameUI.BackToProc(eProcID.HeroListAll, null);
			return true;
		}
		else if(inputObj == teamBtn)
		{
			UIFacade.InGameUI.BackToProc(eProcID.EditTeam, null);
			return true;
		}
		else if(inputObj == chipBtn)
		{
			// The chip screen is the bag opened on its chip tab.
			ArrayList procParams = new ArrayList();
			procParams.Add(ItemIncludeType.ALL_CHIP);
			// The chip filter is passed as the procedure's parameter list.
			UIFacade.InGameUI.BackToProc(eProcID.BagItem, procParams);
			return true;
		}
		
		return false;
	}
}
