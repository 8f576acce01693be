namespace Mars
{
	/// <summary>
	/// Why a request got no usable answer; NetResend shows the number as the error code.
	/// </summary>
	public enum NetErrorType
	{
		TIME_OUT = 1,
		CONNECT_FAIL = 2,
		CONNECT_FAIL_404 = 404,
		CONNECT_FAIL_500 = 500,
	}
}
