using System.Collections;
using System.Collections.Generic;

namespace Mars
{
	/// <summary>
	/// The subject of one reply command: what its replies notify goes to the linkers attached to
	/// its observer.
	/// </summary>
	public class Subject
	{
		public readonly int subject_kind;

		public readonly SubjectObserver observer;

		public Subject(int kind)
		{
			this.subject_kind = kind;
			this.observer = new SubjectObserver(this);
		}

		public void SubjectNotify(eSubjectKind kind, ArrayList args)
		{
			this.observer.notify(kind, args);
		}
	}

	/// <summary>
	/// The linkers that listen to one subject.
	/// </summary>
	public class SubjectObserver
	{
		private readonly Subject _subject;

		private readonly List<NetObserverLinker> _linkers = new List<NetObserverLinker>();

		public SubjectObserver(Subject subject)
		{
			this._subject = subject;
		}

		public void attach(NetObserverLinker linker)
		{
			if (!this._linkers.Contains(linker))
			{
				this._linkers.Add(linker);
			}
		}

		public void detach(NetObserverLinker linker)
		{
			this._linkers.Remove(linker);
		}

		public void notify(eSubjectKind kind, ArrayList args)
		{
			// A copy, since a listener may detach (its proc closes) while it is told.
			foreach (NetObserverLinker linker in this._linkers.ToArray())
			{
				linker.notify(this._subject, kind, args);
			}
		}
	}
}
