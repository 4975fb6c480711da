/*
 * Sets the alert texts for a hero already at maximum level, with Close as the button caption.
 */
using Braredex.Vikings.Server.API.Dictionary;

namespace Veltelix
{
    public class HeroAddExpAlertContent : global::HeroAddExpAlertContent
    {
        protected override void SetupTexts()
        {
            FirstText = Language.PalaceWarrior_Dialog.HeroReachMaxLevelWithWosklZnak;
            NoCaption = Language.Common.Close;
        }
    }
}
