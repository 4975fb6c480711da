/*
 * Runs jobs on worker threads. CreateJob hands back a ThreadObject to poll; WaitJob runs the
 * callback on the main thread (in the hub's frame) once the job is done.
 */
using System;
using System.Collections.Generic;
using System.Threading;

public class ThreadObject
{
    public bool IsDone { get; internal set; }
    public object Result { get; internal set; }
}

public static class ThreadHelper
{
    private static readonly int MainThreadId = Thread.CurrentThread.ManagedThreadId;
    private static readonly Queue<Action> Callbacks = new Queue<Action>();

    public static bool IsMainThread
    {
        get { return Thread.CurrentThread.ManagedThreadId == MainThreadId; }
    }

    public static ThreadObject CreateJob(Func<object> job)
    {
        var thread = new ThreadObject();
        ThreadPool.QueueUserWorkItem(_ =>
        {
            try
            {
                thread.Result = job();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
            thread.IsDone = true;
        });
        return thread;
    }

    public static ThreadObject CreateJob(Action job)
    {
        return CreateJob(() => { job(); return null; });
    }

    public static void WaitJob(Action job, Action callback)
    {
        CreateJob(() =>
        {
            job();
            lock (Callbacks)
                Callbacks.Enqueue(callback);
        });
    }

    /// <summary>Runs the callbacks of finished jobs; called on the main thread every frame.</summary>
    public static void Update()
    {
        while (true)
        {
            Action callback;
            lock (Callbacks)
            {
                if (Callbacks.Count == 0)
                    return;
                callback = Callbacks.Dequeue();
            }
            if (callback != null)
                callback();
        }
    }
}
