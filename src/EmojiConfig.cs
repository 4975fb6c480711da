/*
 * The set of emoji a label can show: each emoji's character code and its rectangle (in UV
 * space) on the set's material. Indexing by a code gives the emoji's place in the set, or -1.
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

    private Dictionary<int, int> _indices;

    public int this[int code]
    {
        get
        {
            if (_indices == null)
            {
                _indices = new Dictionary<int, int>();
                for (int i = 0; i < Emojis.Count; i++)
                    _indices[Emojis[i].Code] = i;
            }
            int index;
            return _indices.TryGetValue(code, out index) ? index : -1;
        }
    }

    public bool TryGetRect(int code, out Rect rect)
    {
        int index = this[code];
        rect = index < 0 ? default(Rect) : Emojis[index].Rect;
        return index >= 0;
    }
}
