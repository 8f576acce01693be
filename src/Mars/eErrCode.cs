namespace Mars
{
	/// <summary>
	/// Result codes that replies pass on; EnterWarReply sends 1 when the war can be entered.
	/// </summary>
	public enum eErrCode
	{
		NO_ERR = 1,
	}
}
