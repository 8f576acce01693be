/// <summary>
/// Keeps the player's tutorial progress as bitmasks: each TutorialSection value is cast to an index
/// into sectionCodeArray to get that section's single bit. Finished sections are OR-ed into
/// curRecord and saved through a network request, and a separate serverReadyRecord mask is checked
/// in the same way for server readiness.
/// </summary>
public class TutorialSectionRecorder
{
	/// <summary>
	/// The bits are not in ascending order by index; for example, index 11 maps to 1048576 and
	/// index 13 maps to 2048, so the mask must always be looked up through this array.
	/// </summary>
	private static uint[] sectionCodeArray = new uint[]
	{
		1u,
		2u,
		4u,
		8u,
		16u,
		32u,
		64u,
		128u,
		256u,
		512u,
		1024u,
		1048576u,
		2097152u,
		2048u,
		4096u,
		8192u,
		32768u,
		262144u,
		65536u,
		131072u,
		16384u,
		524288u
	};

	private static uint curRecord = 0u;

	private static uint serverReadyRecord = 0u;

	public static uint[] SectionCodeArray
	{
		get
		{
			return TutorialSectionRecorder.sectionCodeArray;
		}
	}

	public static uint CurRecord
	{
		get
		{
			return TutorialSectionRecorder.curRecord;
		}
		set
		{
			TutorialSectionRecorder.curRecord = value;
		}
	}

	public static uint ServerReadyRecord
	{
		get
		{
			return TutorialSectionRecorder.serverReadyRecord;
		}
		set
		{
			TutorialSectionRecorder.serverReadyRecord = value;
		}
	}

	/// <summary>
	/// Returns true without recording anything in editing mode, and returns false if the section's
	/// bit is already set.
	/// </summary>
	public static bool SetSectionFinished(TutorialSection section)
	{
		if (UITutorialMgr.IsEditingMode)
		{
			return true;
		}
		if (TutorialSectionRecorder.CheckSectionFinished(section))
		{
			return false;
		}
		TutorialSectionRecorder.curRecord |= TutorialSectionRecorder.sectionCodeArray[(int)section];
		// Only the bit for this section is sent, cast to int; for example, section index 13 sends
		// 2048.
		NetRequest.instance.requestSaveTutorial((int)TutorialSectionRecorder.sectionCodeArray[(int)section]);
		return true;
	}

	public static TutorialSection GetUnFinishedSection()
	{
		for (int i = 0; i < TutorialSectionRecorder.sectionCodeArray.Length; i++)
		{
			// Indices 11 and 12 are never reported as unfinished, whatever their bits hold.
			if (i != 11)
			{
				if (i != 12)
				{
					if ((TutorialSectionRecorder.curRecord & TutorialSectionRecorder.sectionCodeArray[i]) <= 0u)
					{
						return (TutorialSection)i;
					}
				}
			}
		}
		// Reached only when every other bit is already set in curRecord.
		return TutorialSection.Finished;
	}

	public static bool CheckSectionFinished(TutorialSection section)
	{
		return (TutorialSectionRecorder.curRecord & TutorialSectionRecorder.sectionCodeArray[(int)section]) > 0u;
	}

	public static bool IsServerReady(TutorialSection section)
	{
		return UITutorialMgr.IsEditingMode || (TutorialSectionRecorder.serverReadyRecord & TutorialSectionRecorder.sectionCodeArray[(int)section]) > 0u;
	}
}
