using System.Collections;
using System.Collections.Generic;

namespace Mars
{
	/// <summary>
	/// Base of whatever listens to reply subjects: it attaches to their observers, hears them in
	/// onNetReplySubjectNotify and detaches from all of them in ObserverLinker_Destroy.
	/// </summary>
	public class NetObserverLinker
	{
		private readonly List<SubjectObserver> _observers = new List<SubjectObserver>();

		public void attachNetReplyObserver(SubjectObserver observer)
		{
			if (!this._observers.Contains(observer))
			{
				this._observers.Add(observer);
				observer.attach(this);
			}
		}

		public void ObserverLinker_Destroy()
		{
			foreach (SubjectObserver observer in this._observers)
			{
				observer.detach(this);
			}
			this._observers.Clear();
		}

		protected virtual void onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
		{
		}

		internal void notify(Subject suject, eSubjectKind notifyKind, ArrayList args)
		{
			this.onNetReplySubjectNotify(suject, notifyKind, args);
		}
	}
}
