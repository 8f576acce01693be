/*
 * Moves characters along paths stored relative to the clip's parent transform. startClip binds
 * each mover to the character with its name, converts its path to world space and hides the UI.
 * Each update then steps every mover until all of them report done, and skipping jumps all movers
 * to their end.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveClip : GameEventClip
{
	/// <summary>
	/// With the default -1 the timer check never passes, so the clip ends only when all movers are
	/// done; a value such as 2 marks it ended after about 2 seconds while the movers keep updating.
	/// </summary>
	public int timeToNextClip = -1;

	public List<ClipChaMover> chaMoverList = new List<ClipChaMover>();

	private int moveDoneNum = 0;
	private float nextClipTimer = 0f;

    /// <summary>
    /// Pairs both lists by index and rewrites any mover name that contains an original name.
    /// </summary>
    public override void ChangeNPCByActivity(List<string> oriNPCNameList, List<string> newNPCNameList)
    {
        for (int i = 0; i < oriNPCNameList.Count; i++) {
            for (int j = 0; j < chaMoverList.Count; j++) {
                if (chaMoverList[j].name.Contains(oriNPCNameList[i])) {
                    chaMoverList[j].name = chaMoverList[j].name.Replace(
                        oriNPCNameList[i], newNPCNameList[i]);
                }
            }
        }
    }

	protected override void updateClip()
	{
		if (nextClipTimer <= timeToNextClip)
		{
			nextClipTimer += Time.deltaTime;
			if (nextClipTimer > timeToNextClip)
			{
				SetClipEnded();
			}
		}

		moveDoneNum = 0;
		for (int i = 0; i < chaMoverList.Count; i++)
		{
            if (chaMoverList[i].update()) {
                moveDoneNum++;
			}
		}

		// An empty mover list ends the clip on the first update.
		if (moveDoneNum >= chaMoverList.Count)
		{
			enabled = false;
			SetClipEnded();
		}
	}

    /// <summary>
    /// Unlike the base, this leaves the clip enabled, so movers keep running after a timed end.
    /// </summary>
    protected override void SetClipEnded()
    {
        isClipEnded = true;
    }

	public override void startClip()
	{
        setCharacter();
        UIFacade.InGameUI.SwitchInGameUIMode(ProcInGame.InGameUIMode.HideAll);
		base.startClip();
	}

    private void setCharacter()
    {
        Transform rootTrans = transform.parent;
        for (int i = 0; i < chaMoverList.Count; i++)
        {
            chaMoverList[i].setCharacter(resource.getCharacterByName(chaMoverList[i].name));
            chaMoverList[i].setToAreaWorld(rootTrans);
        }
    }

	public override bool skipClip()
	{
        // When the clip isn't running, movers are bound to their characters first so directMove
        // has a target.
        if (!enabled)
        {
            setCharacter();
        }

		for (int i = 0; i < chaMoverList.Count; i++)
		{
			chaMoverList[i].directMove();
		}

		enabled = false;
        return enableSkip;
	}

	// handle moving paths by setting transform

	public override void setToAreaLocal(Transform rootTrans)
	{
		for (int i = 0; i < chaMoverList.Count; i++)
		{
			chaMoverList[i].setToAreaLocal(rootTrans);
		}
	}

    public override void setToAreaWorld(Transform rootTrans)
    {
        for (int i = 0; i < chaMoverList.Count; i++)
        {
            chaMoverList[i].setToAreaWorld(rootTrans);
        }
    }
}
