/*
 * Deletes the NPCs named in delNPCList from the event resource, once after the delay when the clip
 * runs, or at once when it is skipped; each name is turned into an NPC UID first.
 */
using System.Collections.Generic;

public class DeleteNPCClip : GameEventClip
{
	public List<string> delNPCList = new List<string>();

	protected override void updateClip()
	{
        deleteNPC();
		SetClipEnded();
	}

	public override void startClip()
	{
		enabled = true;
	}

    public override bool skipClip()
    {
        deleteNPC();
        return enableSkip;
    }

    private void deleteNPC()
    {
		int npUId = 0;
		for (int i = 0; i < delNPCList.Count; i++)
		{
			npUId = GameEventResource.GetNPCUID(delNPCList[i]);
			resource.DeleteNPCFromDic(npUId);
		}
    }
}
