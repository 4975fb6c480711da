/*
 * Base wrapper around a server JSON node that subclasses read through typed accessors returning
 * zero, false or an empty string for missing keys. Nested objects are built on demand by GetCached
 * and kept in a cache until Update merges new keys into the node and clears that cache.
 */
using System;
using System.Collections.Generic;
using SimpleJson;

namespace Data
{
	/// <summary>
	/// Базовый дата клас обертка
	/// </summary>
	public class BaseData
	{
		protected readonly JSONNode _data;

		/// <summary>
		/// Keyed by both the requested type and the JSON key, so one key read as two different
		/// types yields two separate objects.
		/// </summary>
		private Dictionary<KeyValuePair<Type, String>, Object> _cache;

		public BaseData (JSONNode data)
		{
			this._data = data;
		}

		protected Int32 ServerTime { get { return (Int32)CoreBase.Game.ServerTime; } }

		public String GetData ()
		{
			return this._data.ToString ();
		}

		public virtual void Update (BaseData data)
		{
			// A merge, not a replacement: keys present only in the old node survive.
			foreach (var key in data._data.GetKeys ())
				this._data [key] = data._data [key];

			// Cleared after merging so the next GetCached call rebuilds objects from the new
			// values.
			if (this._cache != null) this._cache.Clear ();
		}

		protected T GetCached<T> (String name) where T : class
		{
			var key = new KeyValuePair<Type, String> (typeof(T), name);
			Object value = null;
			// T needs a public constructor taking a single JSONNode; a missing key returns null
			// and is not cached, so the key is checked again on the next call.
			if (this._cache == null || !this._cache.TryGetValue (key, out value)) {
				if (!this._data.ContainsKey (name)) return null;
				value = (T)Activator.CreateInstance (typeof(T), new [] { this._data [name] });
				if (this._cache == null) this._cache = new Dictionary<KeyValuePair<Type, String>, Object> ();
				this._cache [key] = value;
			}
			return (T)value;
		}

		protected void SetCached (String name, Int32 value)
		{
			this._data [name] = value;
		}

		protected Int32 GetCachedInt (String name)
		{
			return !this._data.ContainsKey (name) ? 0 : this._data [name].AsInt;
		}

		protected Int64 GetCachedLong (String name)
		{
			return !this._data.ContainsKey (name) ? 0 : this._data [name].AsLong;
		}

		protected UInt32 GetCachedUInt (String name)
		{
			return !this._data.ContainsKey (name) ? 0 : this._data [name].AsUInt;
		}

		protected Single GetCachedFloat (String name)
		{
			return !this._data.ContainsKey (name) ? 0 : this._data [name].AsFloat;
		}

		protected Double GetCachedDouble (String name)
		{
			return !this._data.ContainsKey (name) ? 0 : this._data [name].AsDouble;
		}

		protected Boolean GetCachedBool (String name)
		{
			return !this._data.ContainsKey (name) ? false : this._data [name].AsBool;
		}

		protected String GetCachedString (String name)
		{
			return !this._data.ContainsKey (name) ? String.Empty : this._data [name].Value;
		}

		protected JSONNode GetJsonNode (String name)
		{
			return this._data [name];
		}

		protected Boolean Contains (String name)
		{
			return this._data.ContainsKey (name);
		 }
	}
}
