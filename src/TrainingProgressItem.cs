/*
 * Warriors in training in the progress widget: the speed-up opens the training speed-up panel, as
 * BarrackTrainingProgressBlock does; training has no free completion.
 */
using Data;

public class TrainingProgressItem : ProgressItem
{
    public TrainingProgressItem(UnitData queueData) : base(queueData)
    {
        QueueData = queueData;
        ActionName = string.Format(Language.Barracks_Dialog.Training, Helper.FormatNumberWithSeparator(queueData.Count, 0));
    }

    public UnitData QueueData { get; private set; }

    public override void Accelerate()
    {
        PanelManager.ShowUnitTrainingSpeedup(QueueData.CityId, QueueData.QueueKey);
    }

    public override void IconClick()
    {
        if (QueueData.Unit != null)
            PanelManager.OpenUnitDetails(QueueData.CityId, QueueData.Id, true);
    }
}
