/*
 * Close button for the city-skin info panel that plays a closing sound and returns to the previous
 * panel.
 */
using UnityEngine;

public class CurrentCitySkinInfoCloseButton : DynamicControl
{
  public CurrentCitySkinInfoCloseButton()
    : base("CitySkin/CloseButton")
  { }

  public void OnCloseClick()
  {
    SoundManager.Instance.PlaySoundByName("window_close");
    PanelManager.Back();
  }
}
