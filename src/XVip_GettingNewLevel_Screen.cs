/// <summary>
/// Supplies the five captions of the new VIP level screen, each read from Language.listId by a
/// fixed key and cast to string on every access.
/// </summary>
public class XVip_GettingNewLevel_Screen
{
	public string NewVipLevel
	{
		get
		{
			return (string)Language.listId["id2939"];
		}
	}

	public string YouGetVipStatusOfNLevelAndCanUseCorrespondingBonusesDuring24hours
	{
		get
		{
			return (string)Language.listId["id2942"];
		}
	}

	public string Level
	{
		get
		{
			return (string)Language.listId["id2941"];
		}
	}

	public string YouReached
	{
		get
		{
			return (string)Language.listId["id2940"];
		}
	}

	public string ReceiptLevel
	{
		get
		{
			return (string)Language.listId["id12481"];
		}
	}
}
