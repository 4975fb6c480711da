/*
 * The set of emoji a label can show: each emoji's character code and its rectangle (in UV
 * space) on the set's material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EmojiConfig : ScriptableObject
{
    [Serializable]
    public class Emoji
    {
        public int Code;
        public Rect Rect;
    }

    public Material material;
    public List<Emoji> Emojis = new List<Emoji>();

    private Dictionary<int, Rect> _rects;

    public bool TryGetRect(int code, out Rect rect)
    {
        if (_rects == null)
        {
            _rects = new Dictionary<int, Rect>();
            foreach (var emoji in Emojis)
                _rects[emoji.Code] = emoji.Rect;
        }
        return _rects.TryGetValue(code, out rect);
    }
}
