/*
 * Base for system-mail blocks. It loads prefabs from Mail/System/Block/ and exposes the mail
 * stored under the "mail" key of Data, the mail's System part, and an alliance chosen from the
 * mail or its user.
 */
using UnityEngine;
using Data;

public class SystemCommonBlock : DynamicControl
{

	protected SystemCommonBlock(string prefabName = null)
		:base("Mail/System/Block/" + prefabName)
	{
	}

	protected ReportMailData Mail
	{
		get
		{
			return Data!=null ? Data.Get<ReportMailData>("mail") : null;
		}
	}

	protected SystemMailData System
	{
		get
		{
			return (Mail!=null) ? Mail.System : null;
		}
	}

	/// <summary>
	/// Returns the mail's own alliance when its Id is positive, otherwise the user's alliance, and
	/// otherwise null.
	/// </summary>
	protected AllianceData Alliance
	{
		get
		{
			if (Mail!=null)
			{
				if (System.Alliance.Id > 0)
					return System.Alliance;
				if (System.User!=null && System.User.Alliance != null)
					return System.User.Alliance;
			}
			return null;
		}
	}
}
