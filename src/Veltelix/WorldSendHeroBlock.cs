/*
 * Adjusts the hero block of the send dialog. After the base creates controls, it shows the hero
 * level in a color tag. After each base phantom update, it sets the description and greys out the
 * hero, phantom and icon according to their busy states. The layout must contain heroBackground
 * and an Icon with a UITexture, or the lookups fail with a null reference.
 */
using UnityEngine;

namespace Veltelix
{
    public class WorldSendHeroBlock : global::WorldSendHeroBlock
    {
        public WorldSendHeroBlock()
        {

        }

        protected override void CreateControls()
        {
            base.CreateControls();

            Level       =   "[FFF5BB]" + _city.Hero.Level;
        }

        protected override void UpdateHeroFantom()
        {
            base.UpdateHeroFantom();

            Transform heroBg        =   ContentTransform.Find("heroBackground");
            Transform hero          =   heroBg.Find("HeroPictogram");
            Transform heroFantom    =   heroBg.Find("HeroFantomPictogram");
            Transform icon          =   ContentTransform.FindChild("Icon");
            UITexture iconTexture   =   icon.GetComponent<UITexture>();

            // A FantomId of 0 is handled as having no phantom. Only the hero's state decides, and
            // the icon is grey unless the hero is INGROUP.
            if (_city.Hero.FantomId == 0)
            {
                Description     =   Language.Attack_Dialog.ArmyLedByHeroReceivesAdditionalBonuses;
                HeroBusyText    =   Language.Attack_Dialog.YourHeroIsOnMarchAndCantLeadThisTroop;

                if (_city.Hero.State != global::Braredex.Vikings.Server.API.HeroStateType.INGROUP)
                    iconTexture.shader = Shader.Find("Unlit/BW");
                else
                    iconTexture.shader = null;
            }
            else
            {
                // With a phantom, the hero pictogram is grey unless the hero is INGROUP, the
                // phantom pictogram follows FantomBusy, and the icon turns grey only when both are
                // busy.
                MakeTransformBw(hero, _city.Hero.State == global::Braredex.Vikings.Server.API.HeroStateType.INGROUP ? false : true);
                MakeTransformBw(heroFantom, FantomBusy);

                // The description is set when either leader is free. With both busy, it keeps its
                // previous text.
                if (FantomBusy == false || HeroBusy == false)
                    Description = Language.Attack_Dialog.ArmyLedByHeroReceivesAdditionalBonuses;

                if (HeroBusy && FantomBusy)
                {
                    Shader bw = Shader.Find("Unlit/BW");
                    iconTexture.shader = bw;
                }
                else
                    iconTexture.shader = null;
            }

            return;
        }
    }
}
