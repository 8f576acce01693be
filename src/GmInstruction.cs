/// <summary>
/// The client-side GM commands of the debug console. The game defines none of its own: every typed
/// command goes on to the server as a GmInstruction request (DebugConsoleBaseBehaviour.EvalInputString).
/// </summary>
public class GmInstruction
{
	private static GmInstruction _instance;

	public static GmInstruction Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GmInstruction();
			}
			return _instance;
		}
	}

	public void RegisterCommandCallbacks()
	{
	}
}
