/*
 * Text block that loads the "Social/TextBlock2" prefab and passes 0 as the second base argument.
 */
namespace Social
{
    public class TextBlock2 : TextBlock
    {
        public TextBlock2(string text)
            : base(text, 0, "Social/TextBlock2")
        {
        }
    }
}
