/// <summary>
/// The frame over the middle tile of the three rows of AllianceCrestEditDialogContent, marking the
/// chosen icon, form and colour.
/// </summary>
public class AllianceSelectedCrestsBorder : DynamicControl
{
    public AllianceSelectedCrestsBorder() : base("AlliancePanel/AllianceSelectedCrestsBorder")
    {
    }
}
