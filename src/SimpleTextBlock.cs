/*
 * TextBlock using the simple text prefab, with a padding of 20 unless another is given.
 */
using UnityEngine;

public class SimpleTextBlock : TextBlock
{
    public SimpleTextBlock(string text, int padding = 20) : base(text, padding, "Common/SimpleTextBlock") { }
}
