/*
 * Sets the alert texts for a hero whose energy is already full, with Close as the caption.
 */
using Braredex.Vikings.Server.API.Dictionary;

namespace Veltelix
{
    public class HeroFillEnergyAlertContent : global::HeroFillEnergyAlertContent
    {        
        protected override void SetupTexts()
        {
            FirstText = Language.Message.HeroHaveMaxEnergy;
            NoCaption = Language.Common.Close;
        }
    }
}
