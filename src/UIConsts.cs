
/// <summary>
/// Lazily resolved singleton of UI constants from IoCSetup; its virtual getters let a registered
/// subclass override the defaults.
/// </summary>
public class UIConsts
{
	private static UIConsts _instance;

	public static UIConsts Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = IoCSetup.Resolve<UIConsts>();
			}
			return _instance;
		}
	}

	public virtual int ConnectionErrorDialogHeight
	{
		get
		{
			return 560;
		}
	}

	public virtual bool NeedWarningScroll
	{
		get
		{
			return false;
		}
	}
}
