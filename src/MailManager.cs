using System.Collections.Generic;

/// <summary>
/// Mails by UID.
/// </summary>
public class MailManager
{
	List<Mail> _mailList = new List<Mail>();

	/// <summary>
	/// A UID already held is updated in place.
	/// </summary>
	public void AddMail(Mail mail)
	{
		if (mail == null)
			return;
		if (GetMail(mail.UID) != null)
			UpdateMail(mail.UID, mail);
		else
			_mailList.Add(mail);
	}

	/// <summary>
	/// Copies the fields onto the mail held under UID, so references handed out see the change.
	/// </summary>
	public void UpdateMail(uint UID, Mail mail)
	{
		Mail held = GetMail(UID);
		if (mail == null || held == null || held == mail)
			return;
		held.sendPid = mail.sendPid;
		held.sendNickname = mail.sendNickname;
		held.title = mail.title;
		held.content = mail.content;
		held.destroyTime = mail.destroyTime;
	}

	public void RemoveMail(uint UID)
	{
		_mailList.RemoveAll(x => x.UID == UID);
	}

	public void ClearAllMail()
	{
		_mailList.Clear();
	}

	public Mail GetMail(uint UID)
	{
		return _mailList.Find(x => x.UID == UID);
	}
}
