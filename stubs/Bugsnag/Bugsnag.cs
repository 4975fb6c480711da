/*
 * Stand-in for the Bugsnag error-reporting SDK: no report is sent. The reports that it would send
 * (exceptions given to Notify, and logged errors and exceptions) are written to standard error;
 * not through Debug, whose messages come back here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Bugsnag
{
    private static readonly Bugsnag _instance = new Bugsnag();
    private static readonly Dictionary<string, Dictionary<string, string>> _tabs = new Dictionary<string, Dictionary<string, string>>();

    public static Bugsnag Instance
    {
        get { return _instance; }
    }

    /// <summary>Id of the player that the reports name.</summary>
    public static string UserId { get; set; }

    /// <summary>Adds a value to a tab of the reports' metadata.</summary>
    public static void AddToTab(string tabName, string attributeName, string attributeValue)
    {
        Dictionary<string, string> tab;
        if (!_tabs.TryGetValue(tabName, out tab))
        {
            tab = new Dictionary<string, string>();
            _tabs[tabName] = tab;
        }
        tab[attributeName] = attributeValue;
    }

    public static void Notify(Exception exception)
    {
        Report(exception.GetType().Name + ": " + exception.Message);
    }

    public void HandleLog(string logString, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            Report(type + ": " + logString);
        }
    }

    private static void Report(string error)
    {
        Console.Error.WriteLine("Bugsnag stand-in: report for user " + UserId + ": " + error);
    }
}
