/*
 * Replaces EZData's Collection and Collection<T>, written from their callers: an ordered list of
 * contexts that raises OnItemInsert and OnItemRemove as it changes.
 */
using System.Collections.Generic;

namespace EZData
{
    public abstract class Collection : IBindingPathTarget
    {
        public event ItemInsertDelegate OnItemInsert;

        public event ItemRemoveDelegate OnItemRemove;

        public abstract int Count { get; }

        protected void Inserted(int position, Context item)
        {
            if (OnItemInsert != null)
                OnItemInsert(position, item);
        }

        protected void Removed(int position)
        {
            if (OnItemRemove != null)
                OnItemRemove(position);
        }
    }

    public class Collection<T> : Collection where T : Context
    {
        private readonly List<T> _items = new List<T>();

        public Collection()
        {
        }

        // autoSelect is the library's option to select the first item added; nothing here reads a
        // selection.
        public Collection(bool autoSelect)
        {
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        // The items in order, for reading.
        public IEnumerable<T> Items
        {
            get { return _items; }
        }

        public T GetItem(int index)
        {
            return index >= 0 && index < _items.Count ? _items[index] : null;
        }

        public void Add(T item)
        {
            _items.Add(item);
            Inserted(_items.Count - 1, item);
        }

        public void Remove(int position)
        {
            if (position < 0 || position >= _items.Count)
                return;
            _items.RemoveAt(position);
            Removed(position);
        }
    }
}
