/*
 * Input field that shows a popup of the registered commands matching the typed text.
 * RegisterCommands must be called to hook the text-change handler. The popup label is looked up
 * among the prefab's direct children after creation, and again on the next text change if it was
 * not found yet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CheatsGuiControls
{
  public class CommandField : InputField
  {
    private List<CheatsCommandBase> _commands = new List<CheatsCommandBase>();
    private UILabel popupLabel;
    public CommandField(): base ("CommandField")
    {
      // A fixed minimum-size policy with a 50-unit height, so the field reports MinimalSize
      // whatever its content.
      SizePolicy = ControlSizePolicy.Minimum;
      MinimalSize.Y = 50;
    }

    protected override void CreateControls()
    {
      base.CreateControls();
      FindLabel();
    }

    public void RegisterCommands(List<CheatsCommandBase> commands)
    {
      _commands = commands;
      // Each call adds another subscription to the text property.
      TextProperty.OnChange += TextProperty_OnChange;
    }

    private void TextProperty_OnChange()
    {
      if (!popupLabel)
      {
        FindLabel();
        if (!popupLabel)
          return;
      }
      var filter = Text;
      // Empty text hides the popup instead of listing every command.
      if (filter.Length < 1)
      {
        popupLabel.gameObject.SetActive(false);
        return;
      }

      var text = string.Empty;
      for (int i = 0; i < _commands.Count; i++)
      {
        if (!_commands[i].IsMatch(filter))
          continue;
        if (!string.IsNullOrEmpty(text))
          text += Environment.NewLine;
        // Each matching command becomes one line: its command word, then its parameters separated
        // by spaces. Lines are joined with newlines.
        text += _commands[i].Command + " " + string.Join(" ", _commands[i].GetParameters().ToArray());
      }
      // When nothing matches, the popup is hidden.
      if (string.IsNullOrEmpty(text))
      {
        popupLabel.gameObject.SetActive(false);
        return;
      }
      popupLabel.text = text;
      popupLabel.gameObject.SetActive(true);

    }

    private void FindLabel()
    {
      if (!Instance)
        return;
      // Only direct children are searched; if several are named HelpPopup, the last one wins.
      for (int i = 0; i < Instance.transform.childCount; i++)
      {
        if (Instance.transform.GetChild(i).name == "HelpPopup")
        {
          popupLabel = Instance.transform.GetChild(i).gameObject.GetComponent<UILabel>();
        }
      }
    }
  }
}
