/*
 * Contract for competition item containers that can be enabled and disabled.
 */
namespace Assets.Core.Scripts.NGUIScripts.Dynamic.Panels.CompetitionsPanel.Controls
{
    public interface ICompetitionItemContainer
    {
        void Enable();
        void Disable();
    }
}
