/*
 * Formats a date for an alliance battle mail list item.
 */
using System;

public interface IAllianceBattleMailListItemHelper
{
    string FormatDateTime(DateTime date);
}
