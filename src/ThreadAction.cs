/// <summary>
/// A work delegate that returns an object and a completion delegate that takes one.
/// </summary>
public delegate object ThreadAction();
public delegate void ThreadDone(object p);
