/*
 * The client's shared helpers: delayed calls (by time or by frames, optionally keyed so that one
 * key has one pending call), number, time and coordinate formatting for labels, widget anchor
 * tests for layouts, texture loading into bindable properties, and small text utilities.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Braredex.Vikings.Server.API.Dictionary;
using Data;
using EZData;
using UnityEngine;

namespace Client.Utils
{
    /// <summary>
    /// Static helpers with no state of their own beyond the delayed-call host and its key table
    /// below, which every keyed wait and every web texture load share.
    /// </summary>
    public static class Helper
    {
        #region Delayed calls

        /// <summary>
        /// An empty MonoBehaviour whose only use is to own the coroutines started by the waits and
        /// texture loads.
        /// </summary>
        private class Runner : MonoBehaviour
        {
        }

        private static Runner _runner;
        /// <summary>
        /// Holds a key only while its call is pending; the value is null between registration and
        /// the return of StartCoroutine, then the running coroutine.
        /// </summary>
        private static readonly Dictionary<string, Coroutine> _waits = new Dictionary<string, Coroutine>();

        private static Runner Host
        {
            get
            {
                // Unity's overloaded bool test treats a destroyed runner as missing, so a fresh
                // host object is created on demand; DontDestroyOnLoad keeps pending waits and
                // downloads alive across scene loads.
                if (!_runner)
                {
                    var obj = new GameObject("HelperWaits");
                    UnityEngine.Object.DontDestroyOnLoad(obj);
                    _runner = obj.AddComponent<Runner>();
                }
                return _runner;
            }
        }

        /// <summary>Calls action after delay seconds; while a call with the same key waits, another is ignored.</summary>
        public static void Wait(float delay, Action action, string key = null)
        {
            Start(WaitSeconds(delay, action, key), key);
        }

        /// <summary>
        /// Frames counts yields: 1 runs the action on the next frame, while 0 or a negative count
        /// runs it at once, inside this call.
        /// </summary>
        public static void WaitFrame(int frames, Action action, string key = null)
        {
            Start(WaitFrames(frames, action, key), key);
        }

        public static void Wait1Frame(Action action, string key = null)
        {
            WaitFrame(1, action, key);
        }

        /// <summary>
        /// Cancels a pending keyed call so that its action never runs, and frees the key for a new
        /// wait; unknown or null keys are ignored.
        /// </summary>
        public static void StopWait(string key)
        {
            Coroutine coroutine;
            if (key == null || !_waits.TryGetValue(key, out coroutine))
                return;
            _waits.Remove(key);
            // The coroutine can be null when a wait is stopped from inside its own synchronous
            // start.
            if (_runner && coroutine != null)
                _runner.StopCoroutine(coroutine);
        }

        private static void Start(IEnumerator routine, string key)
        {
            // A key that is already pending makes the new request a no-op: the first call wins and
            // its delay is not restarted.
            if (key != null && _waits.ContainsKey(key))
                return;
            // The null placeholder reserves the key before the routine starts, so the key counts
            // as pending even while StartCoroutine runs the routine's first step synchronously.
            if (key != null)
                _waits[key] = null;
            var coroutine = Host.StartCoroutine(routine);
            // A zero-frame wait finishes inside StartCoroutine and Finish has already removed the
            // key, so the handle is stored only if the key is still pending.
            if (key != null && _waits.ContainsKey(key))
                _waits[key] = coroutine;
        }

        private static IEnumerator WaitSeconds(float delay, Action action, string key)
        {
            yield return new WaitForSeconds(delay);
            Finish(action, key);
        }

        private static IEnumerator WaitFrames(int frames, Action action, string key)
        {
            for (int i = 0; i < frames; i++)
                yield return null;
            Finish(action, key);
        }

        private static void Finish(Action action, string key)
        {
            // The key is freed before the action runs, so the action may schedule a new wait under
            // the same key.
            if (key != null)
                _waits.Remove(key);
            if (action != null)
                action();
        }

        /// <summary>Runs a coroutine to its end, entering the enumerators it yields and passing on the rest.</summary>
        public static IEnumerator EnumerateRecursively(IEnumerator enumerator)
        {
            // Nested coroutines are flattened with an explicit stack: the top enumerator is
            // stepped, any IEnumerator it yields is pushed and stepped in its place, and every
            // other value is handed up to the engine.
            var stack = new Stack<IEnumerator>();
            stack.Push(enumerator);
            while (stack.Count > 0)
            {
                var current = stack.Peek();
                // A finished enumerator is popped, and the one below resumes from where it yielded
                // the nested one.
                if (!current.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                var nested = current.Current as IEnumerator;
                if (nested != null)
                    stack.Push(nested);
                else
                    yield return current.Current;
            }
        }

        /// <summary>Waits for the keyboard to open, then scrolls the list so that target sits above it.</summary>
        public static IEnumerator KeyboardShowCoroutine(ListBox listBox, Transform target, int offset = 0)
        {
            // Waits at most 30 frames for the keyboard; after that it goes on with whatever height
            // the wrapper reports.
            for (int i = 0; i < 30 && !KeyboardWrapper.Instance.IsVisible; i++)
                yield return null;
            // The list or the target may have been destroyed during those frames.
            if (listBox == null || !listBox.Instance || !target)
                yield break;

            float scale = PanelManager.Instance != null ? PanelManager.Instance.Scale : 1f;
            // The keyboard height is in screen pixels, and dividing by the panel scale turns it
            // into UI units.
            int keyboard = (int)(KeyboardWrapper.Instance.KeyboardHeight / scale);
            var listTransform = listBox.Instance.transform;
            float y = 0;
            // Summing local y offsets up to the list's transform gives the target's height within
            // the list, negative downward; scales of intermediate transforms are not applied.
            for (var t = target; t && t != listTransform; t = t.parent)
                y += t.localPosition.y;
            int visibleBottom = -(listBox.UIWidget.height - keyboard);
            // Example: a list 800 high with a 300 keyboard gives visibleBottom -500; a target at y
            // -620 with offset 0 gives below 120, so the list scrolls 120 further.
            int below = (int)(visibleBottom - y) + offset;
            if (below > 0)
                listBox.ScrollToPosition(listBox.ScrollAbsolutePosition + below);
        }

        #endregion

        #region Numbers

        public static int Clamp(int value, int min, int max)
        {
            return Mathf.Clamp(value, min, max);
        }

        /// <summary>Moves from toward to at speed units a second.</summary>
        public static float Lerp(float from, float to, float speed)
        {
            // Moves at a constant speed rather than easing: from 0 toward 10 at speed 60 with
            // deltaTime 0.1, the step is 6, giving 6, and the next frame snaps to 10 because the
            // gap is within one step.
            float step = speed * Time.deltaTime;
            if (Math.Abs(to - from) <= step)
                return to;
            return from + Math.Sign(to - from) * step;
        }

        /// <summary>Groups thousands with separator; with style the value is a percentage.</summary>
        public static string FormatNumberWithSeparator(this double value, int countAfterZero = 0, string separator = ",", bool style = false)
        {
            // The decimal mark is made to differ from the group separator: a "." group uses ","
            // for decimals, any other separator (null included) uses ".". Example: 1234567.891
            // with 2 and "." gives "1.234.567,89".
            var format = new NumberFormatInfo
            {
                NumberGroupSeparator = separator ?? ",",
                NumberDecimalSeparator = separator == "." ? "," : ".",
                NumberGroupSizes = new[] { 3 }
            };
            // The "N" format rounds to the given number of decimals, and a negative count is
            // treated as 0.
            var text = value.ToString("N" + Math.Max(0, countAfterZero), format);
            // Style only appends "%"; unlike the "P" format, the value is not multiplied by 100.
            return style ? text + "%" : text;
        }

        public static string FormatNumberWithSeparator(double value, string separator)
        {
            return FormatNumberWithSeparator(value, 0, separator);
        }

        public static string FormatAwardValueWithSeparator(double value)
        {
            // The decimals follow GetDecimal, so 1500 gives "1,500" and 2.5 gives "2.5".
            return FormatNumberWithSeparator(value, GetDecimal((float)value));
        }

        public static string FormatAwardCountWithSeparator(int value)
        {
            return FormatNumberWithSeparator(value);
        }

        /// <summary>How many decimals a value shows: none for a whole number, else one or two.</summary>
        public static int GetDecimal(float value)
        {
            float abs = Math.Abs(value);
            // Example: 3.0 gives 0; 2.5 gives tenths 25, a whole number, so 1; 2.25 and 2.257 give
            // 2, and the "N" format then rounds 2.257 to two places.
            if (Mathf.Approximately(abs, Mathf.Round(abs)))
                return 0;
            float tenths = abs * 10f;
            return Mathf.Approximately(tenths, Mathf.Round(tenths)) ? 1 : 2;
        }

        public static string FormatPercent(string value)
        {
            return value + "%";
        }

        /// <summary>A short count for tight labels: 12345 gives "12.3K", 2500000 "2.5M".</summary>
        public static string ConvertIntNumberToString(long value)
        {
            return ConvertDoubleNumberToString(value);
        }

        public static string ConvertDoubleNumberToString(double value)
        {
            double abs = Math.Abs(value);
            // Below 10000 the value is floored and printed in full, so 9999.9 gives "9999" and
            // -3.5 gives "-4".
            if (abs < 10000)
                return Math.Floor(value).ToString(CultureInfo.InvariantCulture);
            string[] suffixes = { "K", "M", "B" };
            int index = -1;
            // The magnitude drives the loop, and it stops at "B", so very large values keep a
            // number of billions of 1000 or more.
            while (abs >= 1000 && index < suffixes.Length - 1)
            {
                abs /= 1000;
                value /= 1000;
                index++;
            }
            // Truncates to one decimal, downward: 12345 → 12.345 → 123.45 floored → 12.3 →
            // "12.3K"; 2500000 → 2.5 → "2.5M"; 10000 → "10K"; -12345 → "-12.4K".
            return (Math.Floor(value * 10) / 10).ToString("0.#", CultureInfo.InvariantCulture) + suffixes[index];
        }

        public static bool ConvertStringToInt(string text, out int value)
        {
            // Invariant integer parsing: a sign and surrounding whitespace are accepted, group
            // separators are not, and null, empty or overflowing text returns false with value 0.
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        #endregion

        #region Time

        /// <summary>"hh:mm:ss" (with "Nd " before it past a day); with another separator, "1d 2h 3m 4s" style parts.</summary>
        public static string SecondsToString(double seconds, string separator = ":")
        {
            // Rounding up makes 0.2 show as 1 second, and negatives clamp to 0. Example: 90061
            // gives 1 day, 1 h, 1 m, 1 s → "1d 01:01:01"; hours wrap at 24 because the days are
            // shown apart.
            long total = (long)Math.Max(0, Math.Ceiling(seconds));
            long days = total / 86400, hours = total / 3600 % 24, minutes = total / 60 % 60, secs = total % 60;
            if (separator == ":")
            {
                var time = string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, secs);
                return days > 0 ? days + "d " + time : time;
            }
            // With any other separator, leading zero parts are dropped and inner zeros are kept:
            // 3601 with " " gives "1h 0m 1s".
            return JoinParts(new[] { days, hours, minutes, secs }, separator, false);
        }

        /// <summary>Like SecondsToString's parts, leaving out the parts that are zero.</summary>
        public static string SecondsToStringWithout0MinSec(float seconds, string separator = " ")
        {
            long total = (long)Math.Max(0, Math.Ceiling(seconds));
            // Same split as SecondsToString; 3601 gives "1h 1s".
            return JoinParts(new[] { total / 86400, total / 3600 % 24, total / 60 % 60, total % 60 }, separator, true);
        }

        private static string JoinParts(long[] values, string separator, bool skipZero)
        {
            // Units pair with values by index, so values must be days, hours, minutes and seconds
            // in that order.
            string[] units = { "d", "h", "m", "s" };
            var parts = new List<string>();
            for (int i = 0; i < values.Length; i++)
            {
                // A zero is skipped when zeros are to be dropped, or when nothing has been written
                // yet (a leading zero); an all-zero input ends as "0s".
                if (values[i] == 0 && (skipZero || parts.Count == 0))
                    continue;
                parts.Add(values[i] + units[i]);
            }
            return parts.Count == 0 ? "0s" : string.Join(separator, parts.ToArray());
        }

        public static DateTime UnixTimeToLocal(uint time)
        {
            // Seconds since the Unix epoch in UTC, shown in the device's time zone; uint allows no
            // time before the epoch.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(time).ToLocalTime();
        }

        public static DateTime ConvertUnixTimeToLocalDateTime(uint time)
        {
            return UnixTimeToLocal(time);
        }

        public static string ConvertToString(DateTime date, bool withTime, bool withDate)
        {
            // Invariant day.month.year and 24-hour formats joined by a space; with both flags
            // false the result is an empty string.
            var parts = new List<string>();
            if (withDate)
                parts.Add(date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture));
            if (withTime)
                parts.Add(date.ToString("HH:mm", CultureInfo.InvariantCulture));
            return string.Join(" ", parts.ToArray());
        }

        #endregion

        #region Text

        public static string CoordToUIString(Point point, bool withKingdom = false)
        {
            if (point == null)
                return string.Empty;
            // Z is shown as the kingdom; this output has the form that ParseChatPositions
            // underlines.
            return withKingdom
                ? string.Format("K:{0} X:{1} Y:{2}", point.Z, point.X, point.Y)
                : string.Format("X:{0} Y:{1}", point.X, point.Y);
        }

        /// <summary>Turns the markup of the localized texts into NGUI's: line breaks, bold and colors.</summary>
        public static string LocalizedToNGUIString(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            // The literal two characters backslash and n become a real line break; "</color>"
            // becomes NGUI's "[-]", which ends the last color.
            text = text.Replace("\\n", "\n").Replace("<b>", "[b]").Replace("</b>", "[/b]")
                .Replace("<i>", "[i]").Replace("</i>", "[/i]").Replace("</color>", "[-]");
            // Only the six RGB digits are kept and a trailing alpha pair is dropped:
            // "<color=#FF0000AA>" gives "[FF0000]"; the "#" is optional.
            return Regex.Replace(text, "<color=#?([0-9a-fA-F]{6})[0-9a-fA-F]{0,2}>", "[$1]");
        }

        /// <summary>Underlines the map coordinates ("K:1 X:2 Y:3" or "X:2 Y:3") written in a chat message.</summary>
        public static string ParseChatPositions(string message)
        {
            if (string.IsNullOrEmpty(message))
                return message;
            // Spaces after the colons are allowed, and $0 wraps the whole match: "go K:3 X:10 Y:20
            // now" gives "go [u]K:3 X:10 Y:20[/u] now".
            return Regex.Replace(message, @"(K:\s*\d+\s+)?X:\s*\d+\s+Y:\s*\d+", "[u]$0[/u]");
        }

        public static string stripMultipleSpaces(string text)
        {
            // \s also matches tabs and line breaks, so "a\n\nb" becomes "a b", while a single line
            // break stays.
            return text == null ? null : Regex.Replace(text, @"\s{2,}", " ");
        }

        public static bool IsAcceptableSymbolForText(char symbol)
        {
            // Both halves of a surrogate pair are refused, so characters outside the Basic
            // Multilingual Plane, many emoji among them, cannot be entered; control characters
            // other than '\n' are refused too.
            if (char.IsSurrogate(symbol))
                return false;
            return !char.IsControl(symbol) || symbol == '\n';
        }

        public static string MD5(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                // UTF-8 bytes as 32 lowercase hex digits; null hashes the same as an empty string.
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                var result = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                    result.Append(b.ToString("x2"));
                return result.ToString();
            }
        }

        public static string GetLocalizedProtectionType(int type)
        {
            switch ((ProtectionType)type)
            {
                case ProtectionType.Helmet:
                    return Language.Forge_Dialog.SubTab_Helmets;
                case ProtectionType.Armor:
                    return Language.Forge_Dialog.SubTab_Armors;
                case ProtectionType.Weapons:
                    return Language.Forge_Dialog.SubTab_Weapon;
                case ProtectionType.Boots:
                    return Language.Forge_Dialog.SubTab_Boots;
                case ProtectionType.Gloves:
                    return Language.Forge_Dialog.SubTab_Gloves;
                case ProtectionType.Materials:
                    return Language.Forge_Dialog.SubTab_Materials;
                case ProtectionType.Items:
                    return Language.Forge_Dialog.SubTab_Items;
                default:
                    // Other values print the enum name, or the bare number when the value is not
                    // defined.
                    return ((ProtectionType)type).ToString();
            }
        }

        #endregion

        #region Widgets and objects

        /// <summary>
        /// Corner pivots count for both of their sides, and Center counts for none of the four
        /// tests.
        /// </summary>
        public static bool IsLeftAnchor(UIWidget widget)
        {
            var p = widget.pivot;
            return p == UIWidget.Pivot.Left || p == UIWidget.Pivot.TopLeft || p == UIWidget.Pivot.BottomLeft;
        }

        public static bool IsRightAnchor(UIWidget widget)
        {
            var p = widget.pivot;
            return p == UIWidget.Pivot.Right || p == UIWidget.Pivot.TopRight || p == UIWidget.Pivot.BottomRight;
        }

        public static bool IsTopAnchor(UIWidget widget)
        {
            var p = widget.pivot;
            return p == UIWidget.Pivot.Top || p == UIWidget.Pivot.TopLeft || p == UIWidget.Pivot.TopRight;
        }

        public static bool IsBottomAnchor(UIWidget widget)
        {
            var p = widget.pivot;
            return p == UIWidget.Pivot.Bottom || p == UIWidget.Pivot.BottomLeft || p == UIWidget.Pivot.BottomRight;
        }

        public static void AttachToParent(Transform child, Transform parent)
        {
            if (!child)
                return;
            // Assigning parent keeps the world position, so the local position, rotation and scale
            // are reset after it to sit exactly on the parent; a null parent moves the child to
            // the scene root.
            child.parent = parent;
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.identity;
            child.localScale = Vector3.one;
        }

        #endregion

        #region Textures

        /// <summary>Loads a player's photo by url into the property; no photo leaves it empty.</summary>
        public static void LoadUserAvatar(string url, Property<Texture2D> property)
        {
            if (string.IsNullOrEmpty(url))
            {
                // An empty url only clears the picture; any other url goes through LoadWebTexture,
                // which also clears it before downloading.
                property.SetValue(null);
                return;
            }
            LoadWebTexture(url, property, null, null);
        }

        /// <summary>
        /// Downloads a texture into the property and hands it to the callback. A control owner that is
        /// cleaned meanwhile gets nothing; keepPrevious leaves the old picture while loading.
        /// </summary>
        public static void LoadWebTexture(string url, Property<Texture2D> property, ParameterHandler<Texture2D> callback, object owner, bool keepPrevious = false)
        {
            // Clearing comes before the url check, so an empty url leaves the property empty
            // unless keepPrevious is set.
            if (property != null && !keepPrevious)
                property.SetValue(null);
            if (string.IsNullOrEmpty(url))
                return;
            // An owner that is not a DynamicControl becomes null and is not checked; the download
            // runs on the shared host, not on the owner, so it outlives the control.
            Host.StartCoroutine(LoadTexture(url, property, callback, owner as DynamicControl));
        }

        private static IEnumerator LoadTexture(string url, Property<Texture2D> property, ParameterHandler<Texture2D> callback, DynamicControl owner)
        {
            var www = new WWW(url);
            yield return www;
            // On a failed download the property keeps what it had (empty or the previous picture)
            // and the callback is not called.
            if (!string.IsNullOrEmpty(www.error))
            {
                CoreBase.LogWarning("LoadWebTexture {0}: {1}", url, www.error);
                yield break;
            }
            // A control cleaned during the download gets neither the property value nor the
            // callback.
            if (owner != null && !owner.IsCreated)
                yield break;
            // The engine here keeps no pixels: the picture stands as a texture named by its url.
            var texture = new Texture2D(2, 2) { name = url };
            if (property != null)
                property.SetValue(texture);
            if (callback != null)
                callback(texture);
        }

        #endregion

        #region Game state

        public static bool IsHasSomeMarch()
        {
            var city = CoreBase.Game.User.CurrentCity;
            // False without a current city.
            return city != null && city.March.Count > 0;
        }

        public static bool IsUserInAssault(int userId, List<AssaultPartyData> parties)
        {
            if (parties == null)
                return false;
            foreach (var party in parties)
            {
                // Null parties and parties without a user are skipped.
                if (party != null && party.User != null && party.User.Id == userId)
                    return true;
            }
            return false;
        }

        #endregion
    }
}
