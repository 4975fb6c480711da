/*
 * Keeps a capped in-memory history of typed commands and Unity log messages, and registers itself
 * for Unity's log callback when constructed. Every entry passes through AddLogItem, which shortens
 * long text and drops the oldest entries under a lock. Logged exceptions also raise a game error,
 * and every message is forwarded to Bugsnag.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class SystemLogger
{
    public List<LogItem> Logs = new List<LogItem>();
    private readonly object _locker = new object();

    /// <summary>
    /// The cap is checked after each add, so lowering it trims the excess on the next entry: with
    /// 130 held and a cap of 100, the next add makes 131 and removes 31.
    /// </summary>
    public int MaxRecords = 130;

    public SystemLogger()
    {
        Application.RegisterLogCallback(LogMessage);
    }


    public void LogCommand(string command)
    {
        var logItem = new LogItem
        {
            message = command,
            isCommnad = true
        };
        AddLogItem(logItem);
    }

    public void LogMessage(string log, string stack, LogType type)
    {
        var logItem = new LogItem
        {
            message = log,
            stack = stack,
            type = type
        };
        AddLogItem(logItem);

        if (type == LogType.Exception)
        {
            CoreBase.Game.GameError(LanguageDefaults.Common.ExceptionErrorCode);
        }

        Bugsnag.Instance.HandleLog(log, stack, type);
    }

    /// <summary>
    /// The message must be non-null because its Length is read. For example, a 600-character
    /// message is stored as its first 500 characters plus "...", 503 characters in all.
    /// </summary>
    private void AddLogItem(LogItem logItem)
    {
        lock (_locker)
        {
            if (logItem.message.Length > LogItem.MaxMessageLength)
            {
                logItem.message = logItem.message.Substring(0, LogItem.MaxMessageLength) + "...";
            }
            Logs.Add(logItem);

            if (Logs.Count > MaxRecords)
            {
                Logs.RemoveRange(0, Logs.Count - MaxRecords);
            }
        }
    }

    public class LogItem
    {
        public const int MaxMessageLength = 500;
        public string message { get; set; }
        public string stack { get; set; }
        public LogType type { get; set; }
        public bool isCommnad { get; set; }

        public override string ToString()
        {
            if (isCommnad)
            {
                return ">>" + message;
            }
            if (type == LogType.Exception || type == LogType.Error)
            {
                return "<<" + message + Environment.NewLine + stack;
            }
            return "<<" + message;
        }
    }
}
