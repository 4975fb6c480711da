/*
 * Text block that loads the "Social/TextBlock1" prefab and passes 0 as the second base argument.
 */
namespace Social
{
    public class TextBlock1 : TextBlock
    {
        public TextBlock1(string text)
            : base(text, 0, "Social/TextBlock1")
        {
        }
    }
}
