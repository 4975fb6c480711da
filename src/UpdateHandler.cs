/// <summary>
/// Update kinds and a delegate that pairs one kind with a data value.
/// </summary>
public enum UpdateTypes
{
	Add,
	Update,
	Remove,
	Refresh		
}

public delegate void UpdateHandler<T>(UpdateTypes type, T data);
