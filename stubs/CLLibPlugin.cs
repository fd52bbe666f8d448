// Stand-in for the native contacts-and-mail plug-in. The contacts picker answers pending on the
// frame it opens, then the host's contact (or a failure when there is none). The mail composer is
// there when mail is on; it logs the mail and answers succeeded.
using UnityEngine;

public enum ECLResult
{
	RES_PENDING,
	RES_SUCCEEDED,
	RES_CANCELLED,
	RES_FAILED_TO_COMPLETE,
	RES_CONTACT_MISMATCH_LEFT,
	RES_CONTACT_MISMATCH_RIGHT
}

public static class CLLibPlugin
{
	/// <summary>
	/// What the player picks in the contacts picker; null picks nothing.
	/// </summary>
	public static string contact;
	public static bool mailOn = true;
	static int m_contactsFrame = -1;
	static ECLResult m_mailResult = ECLResult.RES_PENDING;

	public static void Reset()
	{
		contact = null;
		mailOn = true;
		m_contactsFrame = -1;
		m_mailResult = ECLResult.RES_PENDING;
	}

	public static void CL_TriggerOpenContacts()
	{
		m_contactsFrame = Time.frameCount;
	}

	public static int CL_GetTriggerOpenContactsResult()
	{
		if(m_contactsFrame == -1 || m_contactsFrame == Time.frameCount)
			return (int)ECLResult.RES_PENDING;
		return (int)(contact != null ? ECLResult.RES_SUCCEEDED : ECLResult.RES_FAILED_TO_COMPLETE);
	}

	public static string CL_GetTriggerOpenContactsValue() { return contact; }
	public static void CL_AcknowledgeTriggerOpenContactsResult() { m_contactsFrame = -1; }
	public static int CL_IsComposeMailSupported() { return mailOn ? 1 : 0; }
	public static int CL_CanComposeMail() { return mailOn ? 1 : 0; }

	public static void CL_TriggerComposeMail(string to, string cc, string bcc, string subject, string body, bool isHtml, string attachment, string attachmentType, string attachmentName)
	{
		Debug.Log("Mail to " + to + ": " + subject + " | " + body);
		m_mailResult = ECLResult.RES_SUCCEEDED;
	}

	public static int CL_GetTriggerComposeMailResult() { return (int)m_mailResult; }
	public static void CL_AcknowledgeTriggerComposeMailResult() { m_mailResult = ECLResult.RES_PENDING; }
}
