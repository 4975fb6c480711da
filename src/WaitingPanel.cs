/*
 * Shows a waiting overlay while server commands are pending. From game start it listens to
 * BasePlugin.Waiting. A Start notification shows the panel and starts two timers: one shows the
 * wait sign after 3 seconds, the other reports a connection error after 30 seconds. Any other
 * notification hides the panel and cancels both timers. Game stop unsubscribes, clears the lock
 * and hides everything.
 */
using System.Collections;
using EZData;
using UnityEngine;
using Server;

public class WaitingPanel : Control
{
    private IEnumerator _waitSignCoroutine;
    private IEnumerator _waitTimeoutCoroutine;

    /// <summary>
    /// While true, wait notifications are ignored and the panel keeps its current state; game stop
    /// resets it to false.
    /// </summary>
    public bool IsVisibleLocked;

    private readonly Property<bool> _privateSignVisibleProperty = new Property<bool>();
    public Property<bool> SignVisibleProperty {get { return _privateSignVisibleProperty; } }
    public bool SignVisible
    {
        get { return SignVisibleProperty.GetValue(); }
        set { SignVisibleProperty.SetValue(value); }
    }

    public override void Init()
    {
        base.Init();

        CoreBase.Game.GameStarted += this.GameStartedHandler;
        CoreBase.Game.GameStopped += GameStoppedHandler;
    }

    private void GameStartedHandler()
    {
        BasePlugin.Waiting += this.WaitCommandHandler;

        this.SignVisible = false;
    }

    private void GameStoppedHandler()
    {
        BasePlugin.Waiting -= this.WaitCommandHandler;

        IsVisibleLocked = false;
        Visible = false;
        SignVisible = false;
        StopWaitingCoroutine();
    }

    private void WaitCommandHandler(string command, CommandWaitingType type, int error)
    {
        // Commands starting with either of these prefixes never change the panel.
        if (command.StartsWith("act.sca") || command.StartsWith("act.kns")) return;

        if (IsVisibleLocked) return;

        CoreBase.LogVerbose2("WaitingPanel: type={0}, command={1}", type, command);

        this.Visible = type == CommandWaitingType.Start;
        this.SignVisible = false;
        // Running timers are stopped before new ones start, so each new Start restarts both the 3
        // second and the 30 second wait.
        StopWaitingCoroutine();

        if (type == CommandWaitingType.Start)
        {
            StartWaitingCoroutine();
        }
    }

    private void StopWaitingCoroutine()
    {
        if (_waitSignCoroutine != null) CoreBase.Instance.StopCoroutine(_waitSignCoroutine);
        _waitSignCoroutine = null;

        if (_waitTimeoutCoroutine != null) CoreBase.Instance.StopCoroutine(_waitTimeoutCoroutine);
        _waitTimeoutCoroutine = null;
    }

    private void StartWaitingCoroutine()
    {
        _waitSignCoroutine = WaitSignCoroutine();
        CoreBase.Instance.StartCoroutine(_waitSignCoroutine);

        _waitTimeoutCoroutine = WaitTimeoutCoroutine();
        CoreBase.Instance.StartCoroutine(_waitTimeoutCoroutine);
    }

    private IEnumerator WaitSignCoroutine()
    {
        yield return new WaitForSeconds(3f);

        // The field is cleared before the sign is shown, so a later StopWaitingCoroutine does not
        // try to stop a coroutine that has already finished.
        _waitSignCoroutine = null;
        this.SignVisible = true;
    }

    private IEnumerator WaitTimeoutCoroutine()
    {
        yield return new WaitForSeconds(30f);

        _waitTimeoutCoroutine = null;
        CoreBase.Game.ConnectionError("Connection lost", string.Empty);
    }
}
