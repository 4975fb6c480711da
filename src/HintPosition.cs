/*
 * Where a hint is shown when its owner names a place rather than a depth.
 */
public enum HintPosition
{
    ResourceBlock
}
