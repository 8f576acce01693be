/*
 * Lookup tables mapping procedures and window names to sound clip names, plus the rest interval
 * between ambience loops.
 */
using System.Collections.Generic;


public static class DefMusic
{
	public static Dictionary<eProcID, string> MusicOnProc = new Dictionary<eProcID, string> {

	};

	//指定开启的wnd播放声音，预置为点击音效，目前主要处理bottom
	public static Dictionary<string, string> PlayMusicOnOPenWnd = new Dictionary<string, string>(){
		{string.Empty, "a2d_click"},
	};
	//循环ambience的休息时间
	public static int LoopAmbRestTime = 3;

}
