/// <summary>
/// Void callback delegates taking one, two or three typed values.
/// </summary>
public delegate void ParameterHandler<T>(T v);

public delegate void Parameter2Handler<T1, T2>(T1 v1, T2 v2);

public delegate void Parameter3Handler<T1, T2, T3>(T1 v1, T2 v2, T3 v3);
