using System.Collections;
using LitJson;

namespace Mars
{
	/// <summary>
	/// One reply message of the server. NetManager makes it for the reply's command, gives it the
	/// subject of that command and hands it the message's data.
	/// </summary>
	public abstract class NetReplyBase
	{
		internal Subject subject;

		public abstract void OnNetReply(JsonData obj);

		protected void SubjectNotify(eSubjectKind kind, ArrayList args = null)
		{
			if (this.subject != null)
			{
				this.subject.SubjectNotify(kind, args);
			}
		}
	}
}
