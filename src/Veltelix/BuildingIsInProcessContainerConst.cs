using Data;

namespace Veltelix
{
    public class BuildingIsInProcessContainerConst
    {
        /// <summary>
        /// Высота блока
        /// </summary>
        public const int Height = 500;
    }
}
