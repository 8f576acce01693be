using System.Collections.Generic;

namespace Mars
{
	/// <summary>
	/// One subject for each reply command, made on first use.
	/// </summary>
	public static class NetReplyCollect
	{
		private static readonly Dictionary<int, Subject> _subjects = new Dictionary<int, Subject>();

		public static Subject GetReplySubject(eNetCmd cmd)
		{
			Subject subject;
			if (!_subjects.TryGetValue((int)cmd, out subject))
			{
				subject = new Subject((int)cmd);
				_subjects.Add((int)cmd, subject);
			}
			return subject;
		}
	}
}
