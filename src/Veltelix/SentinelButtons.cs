namespace Veltelix
{
    public class SentinelButtons : global::SentinelButtons
    {
        /// <summary>
        /// Изменяем отступ после кнопок
        /// </summary>
        protected override void AddBottomBorder()
        {
            AddChild(new SpacingControl(20, 62));
        }
    }

}
