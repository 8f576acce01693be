namespace Mars.NetLibBehaviour
{
	public delegate void IK_Func(object arg);

	/// <summary>
	/// A timer for Main.IkRegInvoke: func(args) every time seconds under name, until
	/// Main.IkUnRegInvoke(name); with repeat false it runs once.
	/// </summary>
	public class RegInvokeData
	{
		public string name;

		public float time;

		public IK_Func func;

		public object args;

		public bool repeat = true;

		public RegInvokeData(string name, float time, IK_Func func, object args = null)
		{
			this.name = name;
			this.time = time;
			this.func = func;
			this.args = args;
		}
	}
}
