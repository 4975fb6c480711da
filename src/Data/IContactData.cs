namespace Data
{
    /// <summary>
    /// Данные по контакту
    /// </summary>
    public interface IContactData
    {
        /// <summary>
        /// Имя контакта
        /// </summary>
        string Name { get; }
    }
}
