/*
 * Passes the callback, name and enabled flag to the base button; the alpha change runs after
 * base.CreateControls, and enabled buttons keep the base alpha.
 */
using System;

namespace Veltelix
{
    public class SentinelButton : global::SentinelButton
    {
        public SentinelButton(Action callBack, string name, bool isEnabled) : base(callBack, name, isEnabled)
        {
        }

        /// <summary>
        /// Добавляем "полупрозрачность", если кнопка не активна
        /// </summary>
        protected override void CreateControls()
        {
            base.CreateControls();
            if (!Enabled)
                UIWidget.alpha = 0.5f;
        }
    }
}
