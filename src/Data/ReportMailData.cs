/*
 * Report mail whose constructor picks exactly one typed payload from Type and leaves all other
 * payload properties null; alliance mail is always read as battle mail. IsAttackerMine returns a
 * flag derived from the alliance message type, the mail type or, for battles, the battle type.
 */
using Braredex.Vikings.Server.API;
using SimpleJson;

namespace Data
{
    public class ReportMailData : MailData
    {
        public bool IsFull { get; set; }

        public SystemMailData System { get; protected set; }

        public BattleMailData Battle { get; protected set; }

        public AttackFailMailData AttackFail { get; protected set; }

        public SpyFailMailData SpyFail { get; protected set; }

        public ReinforceMailData Reinforce { get; protected set; }

        public ReinforceFailMailData ReinforceFail { get; protected set; }

        public AssaultFailMailData AssaultFail { get; protected set; }

        public LootMailData Loot { get; protected set; }

        public ResourcesMailData Resources { get; protected set; }

        public MonsterMailData Monster { get; protected set; }
        
        public MonsterFailMailData MonsterFail { get; protected set; }

        public bool IsAttackerMine
        {
            get
            {
                // Alliance mail is true only for monster spawn and monster kill messages.
                if (IsAlliance)
                {
                    return AllianceType == MessageType.AllianceMonsterSpawn ||
                           AllianceType == MessageType.AllianceMonsterKill;
                }

                // Any personal mail other than battle mail counts as true.
                if (Type != MailType.Battle)
                {
                    return true;
                }

                BattleMailData report = Battle;

                // Battle mail is false for the Fail, Melee and Mercenaries battle types and true
                // for every other type; the constructor fills Battle for personal battle mail.
                return report.Type != BattleMailType.Fail && report.Type != BattleMailType.Melee && report.Type != BattleMailType.Mercenaries;
            }
        }

        public ReportMailData(JSONNode data, bool isAlliance = false) : base(data, isAlliance)
        {
            // Alliance mail skips the Type switch entirely and is parsed as BattleMailData
            // whatever its Type.
            if (isAlliance)
            {
                Battle = new BattleMailData(data);

                return;
            }

            // Type is readable here because the base MailData constructor has already run; a Type
            // with no case leaves every payload null.
            switch (Type)
            {
                case MailType.System:
                    System = new SystemMailData(data);

                    break;
                case MailType.Battle:
                    Battle = new BattleMailData(data);

                    break;
                case MailType.AttackFail:
                    AttackFail = new AttackFailMailData(data);

                    break;
                case MailType.SpyFail:
                    SpyFail = new SpyFailMailData(data);

                    break;
                case MailType.Reinforce:
                    Reinforce = new ReinforceMailData(data);

                    break;
                case MailType.ReinforceFail:
                    ReinforceFail = new ReinforceFailMailData(data);

                    break;
                case MailType.AssaultFail:
                    AssaultFail = new AssaultFailMailData(data);

                    break;
                case MailType.Loot:
                    Loot = new LootMailData(data);

                    break;
                case MailType.Resources:
                    Resources = new ResourcesMailData(data);

                    break;
                case MailType.Monster:
                    Monster = new MonsterMailData(data);

                    break;
                case MailType.MonsterFail:
                    MonsterFail = new MonsterFailMailData(data);

                    break;
            }
        }
    }
}
