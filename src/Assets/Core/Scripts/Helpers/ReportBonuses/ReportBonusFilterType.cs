/*
 * Flags that filter report bonuses by report kind in the low bits and by side at 256 and 512.
 */
using System;

namespace Assets.Core.Scripts.Helpers.ReportBonuses
{
    [Flags]
    public enum ReportBonusFilterType
    {
        None = 0,
        Battle = 1,
        Assault = 2,
        Spy = 4,
        AnyBattle = 7,
        Attacker = 256,
        Defender = 512,
        AnySide = 768,
        /// <summary>
        /// Combined members are ORs of the single flags: BattleAttacker is 257, which is Battle 1
        /// plus Attacker 256.
        /// </summary>
        BattleAttacker = 257,
        BattleDefender = 513,
        AssaultAttacker = 258,
        AssaultDefender = 514,
        SpyAttacker = 260,
        SpyDefender = 516,
        SpyAnySide = 772,
        AnyBattleAttacker = 263,
        AnyBattleDefender = 519,
        All = 775
    }
}
