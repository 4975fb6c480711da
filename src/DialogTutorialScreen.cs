using System;

/// <summary>
/// The advisor's dialog over the shaded game: its text is typed out, and its button, once the text
/// is all there, runs the step's action.
/// </summary>
public class DialogTutorialScreen : ITutorialScreen
{
    private string _text;
    private string _buttonCaption;
    private Action _continueAction;

    public void Update(string text, string buttonCaption, Action continueAction)
    {
        _text = text;
        _buttonCaption = buttonCaption;
        _continueAction = continueAction;
    }

    public void Show()
    {
        InputBlockerPanel blocker = TutorialScreenManager.ResetBlocker(true);
        blocker.BlockerVisible = true;
        blocker.DialogShadingVisible = true;
        blocker.TutorialDialogVisible = true;
        blocker.ContinueCaption = _buttonCaption;
        blocker.DialogContinueAction = _continueAction;
        if (blocker.NextButtonGameObject != null)
        {
            blocker.NextButtonGameObject.SetActive(false);
        }
        blocker.AnimateText(_text);
    }
}
