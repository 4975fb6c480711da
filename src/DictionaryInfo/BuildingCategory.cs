/*
 * Building categories, with Undefined as 0 and the rest numbered from 1.
 */
namespace DictionaryInfo
{
    /// <summary>
    /// Категория зданий
    /// </summary>
    public enum BuildingCategory
    {
        Undefined = 0,
        Castle,
        Administrative,
        Wall,
        Residential,
        Resource
    }
}
