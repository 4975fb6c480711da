/*
 * Generic list built from a JSON array, creating one T per element through reflection; a node that
 * is not an array gives an empty list.
 */
using System.Collections.Generic;
using SimpleJson;

namespace Data
{
    public class ArrayData<T> where T : BaseData
    {
        public readonly List<T> List = new List<T>();

        /// <summary>
        /// Uses the current local time as the receive time.
        /// </summary>
        public ArrayData(JSONNode data) : this(data, System.DateTime.Now)
        {
        }

        public ArrayData(JSONNode data, System.DateTime receiveTime)
        {
            JSONArray array = data.AsArray;

            if (array == null)
            {
                return;
            }

            for (int i = 0; i < array.Count; i++)
            {
                JSONNode node = array[i];
                T instance;

                // TimerData subclasses are built with (node, receiveTime) and all other types with
                // (node) alone, so T needs a public constructor of the matching shape;
                // IsSubclassOf is false for TimerData itself.
                if (typeof (T).IsSubclassOf(typeof (TimerData)))
                {
                    instance = (T) System.Activator.CreateInstance(typeof (T), new object[] {node, receiveTime});
                }
                else
                {
                    instance = (T) System.Activator.CreateInstance(typeof (T), new object[] {node});
                }

                List.Add(instance);
            }
        }

        public T this[int index]
        {
            get { return List[index]; }
            set { List[index] = value; }
        }

        public int Count
        {
            get { return List.Count; }
        }
    }
}
