/*
 * Green and red NGUI tags for report lists, plus a formatter that writes the local time as HH:mm
 * and the date as dd/MM/yyyy in separate colors.
 */
using System;
using static Language;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using UIWidget = global::UIWidget;

namespace Veltelix
{
    public static class ReportMailListItemConst
    {
        public const string ColorGreen = "[81c422]";
        public const string ColorRed = "[ff1c04]";

        public static string FormatDateTime(DateTime date)
        {
            return string.Format("[ff1301]{0:HH}:{0:mm}[-] [FFBD30]{0:dd}/{0:MM}/{0:yyyy}[-]", date.ToLocalTime());
        }
    }
}
