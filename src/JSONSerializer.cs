/*
 * Converts plain objects to SimpleJSON nodes and back by reflection. It handles one-dimensional
 * arrays, List<T>, Dictionary<K,V> with string, int or enum keys, and the primitives string, int,
 * float and bool; enums are treated as their int value, and any other type as the set of its
 * public instance fields. Serializing drops any value that yields no node, so nulls and
 * unsupported members simply vanish from the output. Deserializing is driven by the target type
 * rather than by the JSON: each JSON key is matched to a public field, and a node of the wrong
 * shape falls back to GetDefault.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using SimpleJson;
using System;

// very simple json serializer which works for simple (enum / class / arrays and list / dictionary) types. do not use it for complicated types 
// test serialize / deserialize before use, it may work in different way
public static class JSONSerializer
{
	/// <summary>
	/// Checks the runtime type in a fixed order: array, list, dictionary, then primitive, string or
	/// enum, and otherwise the object's fields. It returns null for null or unsupported input, and
	/// each caller treats null as "skip this value".
	/// </summary>
	public static JSONNode SerializeToNode(this object obj)
	{
		if (obj == null)
		{
			return null;
		}

		var type = obj.GetType();

#region ARRAY
		if (type.IsArray)
		{
			// A multi-dimensional array has no flat JSON form, so it yields no node at all.
			if (type.GetArrayRank() != 1)
			{
				return null;
			}

			var jsonArray = new JSONArray();
			foreach (object o in obj as System.Collections.IEnumerable)
			{
				var jsonNode = o.SerializeToNode();
				// Skipped elements shift later positions, so {"a", null, "b"} is written as
				// ["a","b"].
				if (jsonNode == null)
				{
					continue;
				}
				jsonArray.Add(jsonNode);
			}
			return jsonArray;
		}
#endregion

#region LIST
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			var jsonArray = new JSONArray();
			foreach (object o in obj as System.Collections.IList)
			{
				var jsonNode = o.SerializeToNode();
				if (jsonNode == null)
				{
					continue;
				}
				jsonArray.Add(jsonNode);
			}
			return jsonArray;
		}
#endregion

#region DICTIONARY
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
		{
			var keytype = type.GetGenericArguments()[0];
			var keytypeIsString = keytype == typeof(string);
			var keytypeIsInt = keytype == typeof(int);
			var keytypeIsEnum = keytype.IsEnum;

			// Any other key type makes the whole dictionary yield no node, which drops it from its
			// parent.
			if (keytypeIsString || keytypeIsInt || keytypeIsEnum)
			{

				var dict = obj as System.Collections.IDictionary;
				var jsonClass = new JSONClass();
				var keys = dict.Keys;
				foreach (var key in keys)
				{
					var jsonNode = dict[key].SerializeToNode();
					if (jsonNode == null)
					{
						continue;
					}
					if (keytypeIsString)
					{
						jsonClass.Add(key as string, jsonNode);
					}
					if (keytypeIsInt || keytypeIsEnum)
					{
						// The key is written as decimal text, so key 7 becomes "7", which the
						// deserializer reads back with int.Parse. The (int) cast unboxes the key,
						// so enum keys must have int as their underlying type.
						jsonClass.Add(((int)key).ToString(), jsonNode);
					}
				}
				return jsonClass;
			}
			else
			{
				Debug.Log("unsupported dictionary key type" + keytype.FullName);
				return null;
			}
		}
#endregion

		// Only the four named primitive types are written. Any other primitive, such as double or
		// long, logs a warning and returns null, so the member holding it is dropped.
		if (type.IsPrimitive || type.Equals(typeof(string)) || type.IsEnum)
		{
            if (type.IsEnum)
            {
                return new JSONData((int)obj);
            }
	        else if (type.Equals(typeof(string)))
			{
				return new JSONData((string)obj);
			}
			else if (type.Equals(typeof(int)))
			{
				return new JSONData((int)obj);
			}
			else if (type.Equals(typeof(float)))
			{
				return new JSONData((float)obj);
			}
			else if (type.Equals(typeof(bool)))
			{
				return new JSONData((bool)obj);
			}
	        else
	        {
		        Debug.LogWarning("cannot serialize type " + type.FullName);
		        Debug.LogWarning("supported serialization types are string, int, float, bool");
		        return null;
	        }
	        
		}

		// Everything else, structs included, is written as an object of its public instance
		// fields. Properties and non-public fields are not written.
		var jsonClassFinal = new JSONClass();
		if (obj != null)
		{
			var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
			foreach (var field in fields)
			{
				JSONNode node = field.GetValue(obj).SerializeToNode();
				if (node == null)
				{
					continue;
				}
				jsonClassFinal.Add(field.Name, node);
			}
		}
		return jsonClassFinal;
	}

	/// <summary>
	/// Returns null rather than text when the root value yields no node, for example a null or
	/// double input.
	/// </summary>
	public static string SerializeToJsonString(this object obj)
	{
		var node = obj.SerializeToNode();
		if (node == null)
		{
			return null;
		}
		return node.ToString();
	}

	public static T DeserializeFromJsonNode<T>(JSONNode node) where T : new() 
	{
		var type = typeof(T);
		return (T)DeserializeFromJsonNode(type, node);
	}

    /// <summary>
    /// Fallback for a missing or wrongly shaped node. It returns null for reference types, boxed
    /// int 0 for primitives, and a default-constructed instance for other value types such as enums
    /// or structs.
    /// </summary>
    private static object GetDefault(Type type)
    {
        if (!type.IsValueType) return null;
        if (type.IsPrimitive) return 0;
        return Activator.CreateInstance(type);
    }

	/// <summary>
	/// Mirrors SerializeToNode but tests for primitives first and dispatches on the expected type,
	/// not on the JSON node.
	/// </summary>
	private static object DeserializeFromJsonNode(Type type, JSONNode node)
	{
		if (type.IsPrimitive || type.Equals(typeof(string)) || type.IsEnum)
		{
            if (type.IsEnum)
            {
                // Enums are read by number, so a node holding 2 gives the member whose value is 2.
                return Enum.ToObject(type, node.AsInt);
            }
            else if (type.Equals(typeof (int)))
            {
                return node.AsInt;
            }
			else if (type.Equals(typeof(string)))
			{
				return node.Value;
			}
			else if (type.Equals(typeof(float)))
			{
				return node.AsFloat;
			}
			else if (type.Equals(typeof(bool)))
			{
				return node.AsBool;
			}
            else
            {
                Debug.LogWarning("cannot serialize type " + type.FullName);
                Debug.LogWarning("supported serialization types are string, int, float, bool");
                return GetDefault(type);
            }

			
		}

		if (type.IsArray)
		{
			if (type.GetArrayRank() != 1)
			{
				return GetDefault(type);
			}

			// AsArray is null when the node is not an array, and the result is then null.
			var jsonArray = node.AsArray;
			if (jsonArray == null)
			{
				return GetDefault(type);
			}

			var elementType = type.GetElementType();
			// The array's length comes from the JSON element count, so ["a","b"] gives a
			// two-element array.
			var array = Array.CreateInstance(elementType, jsonArray.Count);
			for (int i = 0; i < jsonArray.Count; i++)
			{
				array.SetValue(DeserializeFromJsonNode(elementType, jsonArray[i]), i);
			}

			return array;
		}

		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
		{
			var keytype = type.GetGenericArguments()[0];
			var valuetype = type.GetGenericArguments()[1];

			var keytypeIsString = keytype == typeof(string);
			var keytypeIsInt = keytype == typeof(int);
			var keytypeIsEnum = keytype.IsEnum;

			if (keytypeIsString || keytypeIsInt || keytypeIsEnum)
			{
				var jsonObject = node.AsObject;
				if (jsonObject == null)
				{
					return GetDefault(type);
				}

				var value = Activator.CreateInstance(type);
				var dict = value as System.Collections.IDictionary;

				foreach (var kvp in jsonObject)
				{
					if (keytypeIsString)
					{
						// Dictionary.Add throws on a repeated key.
						dict.Add(kvp.Key, DeserializeFromJsonNode(valuetype, kvp.Value));
					}
					if (keytypeIsInt)
					{
						// Distinct JSON keys can still collide here, because "1" and "01" both
						// parse to 1 and the second Add throws.
						dict.Add(int.Parse(kvp.Key), DeserializeFromJsonNode(valuetype, kvp.Value));
					}
					if (keytypeIsEnum)
					{
						dict.Add(Enum.ToObject(keytype, int.Parse(kvp.Key)), DeserializeFromJsonNode(valuetype, kvp.Value));
					}
				}

				return value;
			}
			else
			{
				Debug.Log("unsupported dictionary key type" + keytype.FullName);
				return GetDefault(type);
			}
		}

		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			var jsonArray = node.AsArray;
			if (jsonArray == null)
			{
				return GetDefault(type);
			}

			var valuetype = type.GetGenericArguments()[0];

			var value = Activator.CreateInstance(type);
			var list = value as System.Collections.IList;

			for (int i = 0; i < jsonArray.Count; i++)
			{
				list.Add(DeserializeFromJsonNode(valuetype, jsonArray[i]));
			}

			return value;
		}

	    // All remaining types are read as objects whose JSON keys name public fields.
	    var jsonClass = node.AsObject;
		if (jsonClass == null)
		{
			return GetDefault(type);
		}

		// Needs a public parameterless constructor for classes, while structs can always be
		// created.
		var valueFinal = Activator.CreateInstance(type);

		foreach (var kvp in jsonClass)
		{
			// Keys with no matching public instance field are ignored. Fields that are absent from
			// the JSON keep whatever value the constructor gave them.
			var field = type.GetField(kvp.Key, BindingFlags.Instance | BindingFlags.Public);
			if (field == null)
			{
				continue;
			}
            field.SetValue(valueFinal, DeserializeFromJsonNode(field.FieldType, kvp.Value));
		}
		return valueFinal;
	}        

    public static T DeserializeFromJsonString<T>(string str) where T : new()
	{
		// Parses the whole text with SimpleJSON, then reads it as T.
		var node = SimpleJson.JSON.Parse(str);
		return DeserializeFromJsonNode<T>(node);
	}
}
