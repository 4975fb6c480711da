/*
 * Frames the chat player menu in a fixed 568 by 488 bordered panel, with a 3-unit spacer above a
 * ChatPlayerInformationBlock built from the same PanelData.
 */
using Data;
using EZData;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class ChatPlayerBlock : FixedSizeDynamicContent
{
    private ChatPlayerInformationBlock _informaionBlock;
    private PanelData _data;
    public ChatPlayerBlock(PanelData data)
        : base("EmptyControlWithBackgroundAndBorder", new Point(568, 488, 0))
	{
        _data = data;
	}

	protected override void CreateControls()
	{
		base.CreateControls();

        _informaionBlock = new ChatPlayerInformationBlock(_data);

        AddChild(new VBorderSpacingControl(3));
        AddChild(_informaionBlock);
	}
}
