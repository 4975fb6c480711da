/// <summary>
/// Dialog shell on the shaded empty dialog prefab, adding nothing beyond its base.
/// </summary>
internal class HospitalKillDialog : DynamicDialog
{
    #region Constructors

    public HospitalKillDialog()
        : base("EmptyDialogWithShading")
    {
    }
    #endregion Constructors
}
