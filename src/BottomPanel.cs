/*
 * The bottom bar of the main screen, bound into the scene's widgets; the tutorial and the
 * notifications show and hide it through Visible.
 */
public class BottomPanel : Control
{
}
