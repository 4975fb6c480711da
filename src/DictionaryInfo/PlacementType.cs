namespace DictionaryInfo
{
    public enum PlacementType
    {
        /// <summary>
        /// Все
        /// </summary>
        All,
        /// <summary>
        /// Фиксированные
        /// </summary>
        Fixed,
        /// <summary>
        /// Жилые
        /// </summary>
        Residential,
        /// <summary>
        /// Ресурсные
        /// </summary>
        Resource
    }
}
