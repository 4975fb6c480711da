/*
 * Exposes UILabelBase as an addable component that also runs in edit mode.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/NGUI LabelEx")]
[ExecuteInEditMode]
public class UILabelEx : UILabelBase { }
