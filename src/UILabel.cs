/*
 * Label component that runs in edit mode and adds nothing to UILabelBase.
 */
using UnityEngine;
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/NGUI Label")]
public class UILabel : UILabelBase
{
}
