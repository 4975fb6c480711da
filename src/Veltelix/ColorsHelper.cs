/*
 * The NGUI color tags of the material and jewel classes, as the texts that name them use them.
 */
namespace Veltelix
{
    public class ColorsHelper : IColorsHelper
    {
        public string GetSimpleColor()
        {
            return "[7d7d7d]";
        }

        public string GetUsualColor()
        {
            return "[ffffff]";
        }

        public string GetUnusualColor()
        {
            return "[46870d]";
        }

        public string GetMagicColor()
        {
            return "[1860aa]";
        }

        public string GetEpicColor()
        {
            return "[84268f]";
        }

        public string GetLegendaryColor()
        {
            return "[efba00]";
        }

        public string GetWhiteColor()
        {
            return "[ffffff]";
        }
    }
}
