public interface IBaseItemHelper
{
    /// <summary>
    /// Обработка изменения размера
    /// </summary>
    void RectChange(DynamicControl control);
}
