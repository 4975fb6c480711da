/*
 * A shaded dialog shell for changing a member's position. The default size is 570 by 815.
 * CreateControls adds a 570-wide caption with a close button, then
 * AllianceRoleChangeDialogContent, which does the actual work.
 */
using UnityEngine;

public class AllianceRoleChangeDialog : DynamicDialog
{
    #region Конструкторы

    public AllianceRoleChangeDialog()
        : base("EmptyDialogWithShading", new Point(570, 815))
    {
    }

    /// <summary>
    /// Only the dialog size varies; the caption width stays 570.
    /// </summary>
    public AllianceRoleChangeDialog(int width, int height)
        : base("EmptyDialogWithShading", new Point(width, height))
    {
    }

    #endregion
    
    #region Переопределенные методы

    protected override void CreateControls()
    {
        base.CreateControls();

        var caption = new DialogCaptionControl(null, null, 570);
        caption.Text = Language.Alliance_PlayerIn_Dialog.ChangingPositions;
        caption.CloseButtonVisible = true;
        AddChild(caption);

        AddChild(new AllianceRoleChangeDialogContent());
    }

    #endregion
}
