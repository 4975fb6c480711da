/*
 * Veltelix variant of the competition description control. It measures its rendered text for
 * layout and picks a localized notice per competition type in Initialize.
 */
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

namespace Veltelix
{
    public class CompetitionAllianceDescriptionControl : global::CompetitionAllianceDescriptionControl
    {
        public CompetitionAllianceDescriptionControl(CompetitionsType competitionsType) : base(competitionsType)
        {
        }

        public override Point PreferableSize
        {
            get
            {
                // Measures the same way as the description block: the Text child's height,
                // truncated to an int, sets messageHeight before the base computes the size.
                Transform textTransform = Instance.transform.Find("Text");
                Bounds textBounds = NGUIMath.CalculateRelativeWidgetBounds(textTransform);
                var height = (int) textBounds.size.y;
                _preferableSizeController.SetParameter("messageHeight", height);
                return base.PreferableSize;
            }
        }

        protected override void Initialize()
        {
            // Personal keeps whatever Text the base holds. Undefined shows the literal word.
            // Unlisted values leave Text untouched.
            switch (_competitionsType)
            {
                case CompetitionsType.Personal:
                    break;
                case CompetitionsType.Alliance:
                    Text = Language.DailyCompetitions_Dialog.ToParticipateInThisKindOfCompetitionYouHaveToJoinClan;
                    break;
                case CompetitionsType.Kingdom:
                    Text = Language.DailyCompetitions_Dialog.ThisCompetitionBetweenKingdomsWhichAnyJarl_Text;
                    break;
                case CompetitionsType.Undefined:
                    Text = "Undefined";
                    break;
            }
        }
    }
}
