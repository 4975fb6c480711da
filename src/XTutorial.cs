/// <summary>
/// Collects the localized texts shown during a guided introduction, one read-only property per
/// message. Each getter indexes Language.listId with a fixed key on every access and returns the
/// entry unchanged; there are no fields, no caching and no shared state. The declaration order does
/// not follow key order and has no effect at runtime.
/// </summary>
public class XTutorial
{
    /// <summary>
    /// The N-prefixed names are only member names; nothing in this class sequences the messages or
    /// checks which one should be shown next.
    /// </summary>
    public string N9_21ChooseWarriorsAndSendAttack
    {
        get
        {
            return ((Language.listId["id2961"]));
        }
    }

    public string N9_12TapOnObjectToGetInformation
    {
        get
        {
            return ((Language.listId["id2960"]));
        }
    }

    public string N3_14SpeedUpLumberConstructionForFree
    {
        get
        {
            return ((Language.listId["id2950"]));
        }
    }

    public string N10_26PlunderIsWayToGetResources
    {
        get
        {
            return ((Language.listId["id2970"]));
        }
    }

    /// <summary>
    /// Each read repeats the lookup, so a change to Language.listId between reads is reflected in
    /// the next result.
    /// </summary>
    public string N2_1BuildFarm
    {
        get
        {
            return ((Language.listId["id2925"]));
        }
    }

    public string N9_28SpeedUpYourArmy
    {
        get
        {
            return ((Language.listId["id2963"]));
        }
    }

    public string N8_1TrainWarriors
    {
        get
        {
            return ((Language.listId["id2955"]));
        }
    }

    public string N2_12SpeedUpFarmConstructionForFree
    {
        get
        {
            return ((Language.listId["id2926"]));
        }
    }

    /// <summary>
    /// Key order and member order diverge throughout, so each key must be checked per member, never
    /// inferred from a neighbour.
    /// </summary>
    public string N1_1Greeting
    {
        get
        {
            return ((Language.listId["id2924"]));
        }
    }

    public string N10_1YouGetReportRightAwayAfterBattle
    {
        get
        {
            return ((Language.listId["id2967"]));
        }
    }

    public string N8_12BlockedWillBeAvailableAfterResearchUpgrade
    {
        get
        {
            return ((Language.listId["id2956"]));
        }
    }

    /// <summary>
    /// This getter only returns text; it grants no status and changes no player data, whatever its
    /// name describes.
    /// </summary>
    public string LordGodsFavorYouForSuccessfulCompletionOfInitialTasksYouGetASpecialGiftVIPStatusFor1DayUseItWisely
    {
        get
        {
            return ((Language.listId["id6380"]));
        }
    }

    public string N10_14ExamineAndAnalyseYourReports
    {
        get
        {
            return ((Language.listId["id2969"]));
        }
    }

    public string N4_7AdvantagesOfResearches
    {
        get
        {
            return ((Language.listId["id2952"]));
        }
    }

    public string N10_6ReportsAreDisplayedInMail
    {
        get
        {
            return ((Language.listId["id2968"]));
        }
    }

    /// <summary>
    /// Like the others, a plain lookup; it neither opens nor checks any dialog.
    /// </summary>
    public string BeforeAcquaintanceWithPlayerDialog
    {
        get
        {
            return ((Language.listId["id1803"]));
        }
    }

    /// <summary>
    /// Reading this ends nothing; it is a text lookup with no side effects.
    /// </summary>
    public string FinalStep
    {
        get
        {
            return ((Language.listId["id1799"]));
        }
    }

    public string N2_16TakeYourReward
    {
        get
        {
            return ((Language.listId["id2928"]));
        }
    }

    /// <summary>
    /// The text is returned as is; no resource amounts are inserted here.
    /// </summary>
    public string N9_46ResourcesWillBeAddedAfterReturnOfYourArmy
    {
        get
        {
            return ((Language.listId["id2966"]));
        }
    }

    public string N4_21SpeedUpResearchForFree
    {
        get
        {
            return ((Language.listId["id2953"]));
        }
    }

    public string N9_1AttackToGetResources
    {
        get
        {
            return ((Language.listId["id2959"]));
        }
    }

    public string N7_7BuildBarrack
    {
        get
        {
            return ((Language.listId["id2954"]));
        }
    }

    public string N8_23WatchProgressOfProcessAndSpeedUpItIfYouWant
    {
        get
        {
            return ((Language.listId["id2958"]));
        }
    }

    public string N9_36SuccessfulAttackCollectingResources
    {
        get
        {
            return ((Language.listId["id2964"]));
        }
    }

    public string N2_23CompleteRecommendedQuests
    {
        get
        {
            return ((Language.listId["id2949"]));
        }
    }

    public string N9_41YouCanWithdrawYourArmy
    {
        get
        {
            return ((Language.listId["id2965"]));
        }
    }

    public string N9_27WatchYourArmyMoveOnMap
    {
        get
        {
            return ((Language.listId["id2962"]));
        }
    }

    public string N3_23ComplimentNowThereIsLumber
    {
        get
        {
            return ((Language.listId["id2951"]));
        }
    }

    /// <summary>
    /// Returns only the stored caption; no count is read or checked here.
    /// </summary>
    public string N8_17YouCanChooseNumberOfWarriorsToTrain
    {
        get
        {
            return ((Language.listId["id2957"]));
        }
    }
}
