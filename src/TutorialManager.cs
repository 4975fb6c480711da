using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the tutorial for a new player once the city is loaded: the first of its stages whose quest
/// is not closed yet starts at the step that the quest's state calls for, and the next one when it
/// finishes. It relays the panels' openings and closings and the build queue's changes to the
/// stages, and updates the active advisor every frame.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    private static TutorialManager _instance;

    private readonly List<TutorialStage> _stages = new List<TutorialStage>
    {
        new BuildFarmTutorialStage(),
        new BuildBarracksTutorialStage()
    };

    private TutorialStage _activeStage;
    // Stages whose last step is over: the reward's tap finishes a stage before the server closes its quest.
    private readonly HashSet<TutorialStage> _finishedStages = new HashSet<TutorialStage>();
    private IAdvisor _activeAdvisor;
    private bool _isFinished;
    private bool _isSubscribed;

    public static event EmptyHandler TutorialStarted;
    public static event EmptyHandler TutorialFinished;

    public event ParameterHandler<DynamicControl> PanelOpened;
    public event ParameterHandler<DynamicControl> PanelClosed;
    public event Parameter3Handler<UpdateTypes, int, List<string>> BuildQueueChanged;

    public static TutorialManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject manager = new GameObject("TutorialManager");
                DontDestroyOnLoad(manager);
                _instance = manager.AddComponent<TutorialManager>();
            }
            return _instance;
        }
    }

    public bool IsTutorialActive
    {
        get { return _activeStage != null; }
    }

    /// <summary>
    /// True once no stage of the tutorial is left to run.
    /// </summary>
    public bool ForceTutorialFinished
    {
        get { return _isFinished; }
    }

    /// <summary>
    /// Starts the tutorial where the player's quests stand (on each load of the city).
    /// </summary>
    public void Activate()
    {
        if (!_isSubscribed)
        {
            _isSubscribed = true;
            PanelManager.Instance.PanelOpened += PanelOpenedHandler;
            PanelManager.Instance.PanelClosed += PanelClosedHandler;
            CoreBase.Game.BuildingManager.QueueChanged += BuildQueueChangedHandler;
            CoreBase.Game.GameStopped += GameStoppedHandler;
        }
        if (_activeStage == null)
        {
            StartNextStage();
        }
    }

    public void SetActiveAdvisor(IAdvisor advisor)
    {
        if (_activeAdvisor == advisor)
        {
            return;
        }
        // The previous advisor's Stop calls back with null: by then no advisor is active.
        IAdvisor previous = _activeAdvisor;
        _activeAdvisor = null;
        if (previous != null)
        {
            previous.Stop();
        }
        _activeAdvisor = advisor;
        if (advisor != null)
        {
            advisor.Start();
        }
    }

    internal void StageFinished(TutorialStage stage)
    {
        if (_activeStage != stage)
        {
            return;
        }
        _activeStage = null;
        _finishedStages.Add(stage);
        StartNextStage();
    }

    private void StartNextStage()
    {
        CurrentQuests quests = CoreBase.Game.User.Quests;
        foreach (TutorialStage stage in _stages)
        {
            QuestStatus status = quests.GetQuestStatus(stage.QuestId);
            if (status == QuestStatus.Closed || _finishedStages.Contains(stage))
            {
                continue;
            }
            _activeStage = stage;
            if (TutorialStarted != null)
            {
                TutorialStarted();
            }
            if (status == QuestStatus.Completed)
            {
                stage.StartRewardSteps();
            }
            else if (stage.IsTaskInProgress)
            {
                stage.StartTaskInProgressSteps();
            }
            else
            {
                stage.StartTaskSteps();
            }
            return;
        }
        if (_isFinished)
        {
            return;
        }
        _isFinished = true;
        TutorialScreenManager.Show(TutorialScreenManager.EmptyTutorialScreen);
        if (TutorialFinished != null)
        {
            TutorialFinished();
        }
    }

    /// <summary>
    /// A stopped game (a restart, another account) drops the running stage and its waiting steps: the next
    /// load of the city starts the tutorial again where the quests stand.
    /// </summary>
    private void GameStoppedHandler()
    {
        _activeStage = null;
        _finishedStages.Clear();
        _isFinished = false;
        PanelOpened = null;
        PanelClosed = null;
        BuildQueueChanged = null;
        SetActiveAdvisor(null);
        _isFinished = false;
    }

    private void Update()
    {
        if (_activeAdvisor != null)
        {
            _activeAdvisor.UpdateAdvisor();
        }
    }

    private void PanelOpenedHandler(DynamicControl panel)
    {
        if (PanelOpened != null)
        {
            PanelOpened(panel);
        }
    }

    private void PanelClosedHandler(DynamicControl panel)
    {
        if (PanelClosed != null)
        {
            PanelClosed(panel);
        }
    }

    private void BuildQueueChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        if (BuildQueueChanged != null)
        {
            BuildQueueChanged(type, cityId, list);
        }
    }
}
