/// <summary>
/// The clan gifts panel, block 3 of the clan menu (MyAllianceTabControl). The menu does not list that
/// block and no command asks for the gifts, so the panel is only the captioned panel it opens.
/// </summary>
public class AllianceGiftsPanel : CaptionPanel
{
}
