/*
 * A march of the current city in the progress widget: the speed-up opens the march speed-up panel
 * and a tap on the icon opens the march's details.
 */
using Data;

public class MarchProgressItem : ProgressItem
{
    public MarchProgressItem(MarchData queueData) : base(queueData)
    {
        QueueData = queueData;
        ActionName = Language.Menu_Dialog.Marches;
    }

    public MarchData QueueData { get; private set; }

    public override void Accelerate()
    {
        PanelManager.ShowMarchSpeedup(QueueData.CityId, QueueData.Key);
    }

    public override void IconClick()
    {
        PanelManager.OpenMarchDetails(QueueData);
    }
}
