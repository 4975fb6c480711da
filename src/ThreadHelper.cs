/*
 * Runs work off the main thread. CreateJob starts a job and returns its ThreadObject to poll;
 * WaitJob also calls a callback on the main thread, from a coroutine, once the job has ended.
 */
using System;
using System.Collections;
using System.Threading;
using UnityEngine;

public static class ThreadHelper
{
    private class Runner : MonoBehaviour
    {
    }

    private static readonly int _mainThreadId = Thread.CurrentThread.ManagedThreadId;
    private static Runner _runner;

    public static bool IsMainThread
    {
        get { return Thread.CurrentThread.ManagedThreadId == _mainThreadId; }
    }

    public static ThreadObject CreateJob(Func<object> job)
    {
        return new ThreadObject(job);
    }

    public static ThreadObject CreateJob(Action job)
    {
        return new ThreadObject(() =>
        {
            job();
            return null;
        });
    }

    public static void WaitJob(Action job, Action callback)
    {
        var thread = CreateJob(job);
        if (!_runner)
        {
            var obj = new GameObject("ThreadJobs");
            UnityEngine.Object.DontDestroyOnLoad(obj);
            _runner = obj.AddComponent<Runner>();
        }
        _runner.StartCoroutine(Wait(thread, callback));
    }

    private static IEnumerator Wait(ThreadObject thread, Action callback)
    {
        while (!thread.IsDone)
            yield return null;
        if (callback != null)
            callback();
    }
}
