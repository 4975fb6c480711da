/*
 * The background of a mail's message list or writing area: it stretches both ways and lays its
 * children out from the top inside its "content" child.
 */
using UnityEngine;

public class MailBackgroundControl : DynamicControl
{
    public MailBackgroundControl() : base("MailPanel/MailBackground")
    {
        IsFlexibleWidth = IsFlexibleHeight = true;
        _layoutType = LayoutType.Vertical;
    }

    public override Transform ContentTransform
    {
        get { return Instance ? Instance.transform.Find("content") : null; }
    }
}
