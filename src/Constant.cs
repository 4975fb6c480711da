/*
 * Names shared by the controls: the prefabs that several contents are built on.
 */
public static class Constant
{
    public static class Prefab
    {
        public const string EmptyControlWithBackground = "EmptyControlWithBackground";
    }
}
