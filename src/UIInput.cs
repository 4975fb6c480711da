/*
 * Input field component that adds no behaviour of its own to UIInputBase.
 */
using UnityEngine;
public class UIInput : UIInputBase
{
}
