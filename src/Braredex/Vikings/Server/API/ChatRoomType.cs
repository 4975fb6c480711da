/*
 * Chat rooms numbered 1 to 4, each with a Text alias of the same value; 0 has no name.
 */
namespace Braredex.Vikings.Server.API
{
    public enum ChatRoomType
    {
        Common = 1,
        CommonText = Common,
        Alliance = 2,
        AllianceText = Alliance,
        Competition = 3,
        CompetitionText = Competition,
        EnemyKingdom = 4,
        EnemyKingdomText = EnemyKingdom
    }
}
