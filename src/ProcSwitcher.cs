/*
 * When clicked, switches to targetProc unless that proc is already current.
 */
using UnityEngine;
using EldaTor;

public class ProcSwitcher : MonoBehaviour
{
	public eProcID targetProc;

	void OnClick()
	{
		if (MainBaseBehaviour.procMgr.curProcID != targetProc)
		{
			MainBaseBehaviour.procMgr.switchToProc(targetProc, null);
		}
	}
}
