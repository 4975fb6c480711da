/*
 * Header block for the bonus comparison list, with the prefab variant chosen by the spy flag. Its
 * two column titles depend on which sides are visible and are held in bindable EZData properties.
 */
using EZData;
using UnityEngine;

public class ReportMailUserBonusesBlock : ReportMailBattleBlock {
    private readonly Property<string> _privateLeftHeadProperty = new Property<string>();
    private readonly Property<string> _privateRightHeadProperty = new Property<string>();

    public ReportMailUserBonusesBlock(bool selfValueVisible, bool enemyValueVisible, bool isSpy) : base(isSpy ? "UserBonusesSpy": "UserBonuses") {
        LeftHead = (selfValueVisible && enemyValueVisible ? Language.ReportsStatisticsDialog.Yours : string.Empty);
        // Both sides visible: left "Yours", right "Opponent". Only the enemy visible: right
        // "Opponent". Only the player visible: left empty, right "Yours". Neither visible: both
        // empty.
        RightHead = (enemyValueVisible ? Language.ReportsStatisticsDialog.Opponent : selfValueVisible ? Language.ReportsStatisticsDialog.Yours : string.Empty);
    }

    /// <summary>
    /// Exposed for data binding; LeftHead and RightHead read and write through these properties.
    /// </summary>
    public Property<string> LeftHeadProperty {
        get {
            return _privateLeftHeadProperty;
        }
    }

    public string LeftHead {
        get {
            return LeftHeadProperty.GetValue();
        }
        set {
            LeftHeadProperty.SetValue(value);
        }
    }

    public Property<string> RightHeadProperty {
        get {
            return _privateRightHeadProperty;
        }
    }

    public string RightHead {
        get {
            return RightHeadProperty.GetValue();
        }
        set {
            RightHeadProperty.SetValue(value);
        }
    }

    public override Transform ContentTransform {
        get {
            // Rows are placed under the direct "content" child of the instance.
            var content = Instance.transform.Find("content");
            return content;
        }
    }

    protected override void CreateControls() {
        base.CreateControls();
        // Uses flexible width and the Bonuses caption as its action text.
        IsFlexibleWidth = true;
        ActionText = Language.ReportsMoreDetailed_Dialogs.Bonuses;
    }

    public override Point PreferableSize {
        get {
            return base.PreferableSize;
        }
    }
}
