/*
 * Builds a competition's description in the scroll. Non-personal types get the alliance
 * description control first; every type then gets spacing and the description block, in that
 * order.
 */
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;


namespace Veltelix
{
    public class CompetitionInfoTab : global::CompetitionInfoTab
    {
        public CompetitionInfoTab()
        {
        }

        protected override void CreateCompetitionDescription(CompetitionData data)
        {
            if (data.CompetitionsType != CompetitionsType.Personal)
            {
                _scroll.AddChild(new CompetitionAllianceDescriptionControl(data.CompetitionsType));
            }

            AddScrollSpacing();

            _scroll.AddChild(new CompetitionDescriptionBlock(data.CompetitionsType));
        }
    }
}
