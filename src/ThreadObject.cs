/*
 * A job running off the main thread: IsDone turns true when it ends, with its Result (or its Error).
 */
using System;
using System.Threading.Tasks;

public class ThreadObject
{
    private readonly Task _task;

    public ThreadObject(Func<object> job)
    {
        _task = Task.Run(() =>
        {
            try
            {
                Result = job();
            }
            catch (Exception e)
            {
                Error = e;
                CoreBase.LogError("Thread job failed: {0}", e);
            }
        });
    }

    public bool IsDone
    {
        get { return _task.IsCompleted; }
    }

    public object Result { get; private set; }

    public Exception Error { get; private set; }
}
