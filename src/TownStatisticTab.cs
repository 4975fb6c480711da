/*
 * Lets a statistics tab postpone filling until it has a parent. FillTab records a failed attempt
 * when Parent is null, and CreateControls retries it once the controls exist.
 */
using EZData;

public abstract class TownStatisticTab : StatisticDetails
{
    protected TownStatisticTab()
    {
    }

    /// <summary>
    /// null means never tried, false means tried without a parent, and true means filled.
    /// </summary>
    private bool? fillTried = null;
    public void FillTab()
    {
        if (Parent == null)
        {
            fillTried = false;
            return;
        }
        fillTried = true;
        FillStatistics();
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        if ((fillTried != null) && (!fillTried.Value))
        {
            FillTab();
            return;
        }
    }
}
