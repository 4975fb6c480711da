/// <summary>
/// Parameterless void delegate, used for events such as IBilling.OnPriceLoad.
/// </summary>
public delegate void EmptyHandler();
