/*
 * Holds inspector-assigned references to one skill entry's icon, labels, learned-state objects and
 * progress bar.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class SkillContentContainer : MonoBehaviour
{
  public UITexture Icon;
  public UILabel Level;
  public UILabel Caption;
  public UILabel LevelCaption;
  public GameObject NotLearned;
  public GameObject IsLearned;
  public GameObject IsAvailable;
  public AnimatedProgressBar Progress;
}
