/// <summary>
/// The frame over the crest editor's rows that marks the middle slot, where the selected parts stand.
/// </summary>
public class AllianceSelectedCrestsBorder : DynamicControl
{
    public AllianceSelectedCrestsBorder()
        : base("Alliance/Crest/SelectedCrestsBorder")
    {
    }
}
