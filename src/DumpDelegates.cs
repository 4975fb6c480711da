/*
 * Debug component that walks the object graph of Target by reflection when its OnGUI button is
 * pressed. It lists each delegate field holding handlers, with the methods subscribed to it. The
 * static processed set stops cycles and repeat visits during one Dump and is cleared before and
 * after it. Each object that had handlers also writes its own lines to the Unity log.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;
using System.Linq;

/// <summary>
/// Dump all non primitive/string non empty(!) event handlers from all classes
/// recursively
/// </summary>
public class DumpDelegates : MonoBehaviour
{
	public MonoBehaviour		Target;

	protected string _result		= string.Empty;
	protected Vector2 _scrollPos	= Vector2.zero;

	/// <summary>
	/// The set is static, so it is shared by every instance and every Dump call.
	/// </summary>
	private static HashSet<object> processed = new HashSet<object>();

	public void OnGUI()
	{
		if (Target == null)
			return;

		if (GUILayout.Button("Dump"))
		{
			// The dump runs only on a click; each frame after that just redraws the stored text.
			_result			= Dump(Target);
			_scrollPos		= Vector2.zero;
		}

		_scrollPos = GUILayout.BeginScrollView(_scrollPos);
		GUILayout.Label(_result);
		GUILayout.EndScrollView();
	}

	static public string Dump(object Target)
	{
		processed.Clear();
		string result	= DumpInternal(Target);
		processed.Clear();

		return result;
	}

	static private string DumpInternal(object Target)
	{
		processed.Add(Target);
		string result			= string.Empty;
		Type currentType		= Target.GetType();
		string additionalData	= string.Empty;

		HashSet<FieldInfo> list	= new HashSet<FieldInfo>();

		var type = currentType;

		// Walks from the runtime type up through its base types. DeclaredOnly makes each level add
		// just its own fields, including private fields of base classes.
		while (!type.Equals(typeof(object)) && type != null)
		{
			foreach (FieldInfo info in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.NonPublic
				| BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
			{
				// Skips primitive, struct and string fields, and arrays whose elements are such
				// types.
				if (info.FieldType.IsPrimitive)
					continue;

				if (info.FieldType.IsValueType)
					continue;

				if (info.FieldType.Equals(typeof(string)))
					continue;

				if (info.FieldType.IsArray)
				{
					var arrayType	= info.FieldType.GetElementType();

					if (arrayType.IsPrimitive)
						continue;

					if (arrayType.IsValueType)
						continue;

					if (arrayType.Equals(typeof(string)))
						continue;
				}

				list.Add(info);
			}

			type			= type.BaseType;
		}

		foreach (FieldInfo info in list)
		{
			object value = info.GetValue(Target);

			// Values already seen, including a second null, are skipped, so shared objects and
			// cycles are visited once.
			if (processed.Contains(value))
				continue;

			processed.Add(value);

			if (value is Delegate)
			{
				Delegate handlers = value as Delegate;
				Delegate[] dels = handlers.GetInvocationList();
				if (dels.Length == 0)
					continue;

				// Writes a header line "FullName::field (count):" and then one tab-indented line
				// per handler. Each handler line shows its target's type, or the declaring type
				// for a static method, and the method name.
				result +=currentType.FullName + "::" + info.Name + " (" + dels.Length + "):" + Environment.NewLine;
				foreach (Delegate del in dels)
				{
					if(del == null)
						Debug.LogWarning("Something stange:" + info.DeclaringType.FullName + "::" + info.Name);
					else
						result +="\t+" + (del.Target == null ? del.Method.DeclaringType.FullName : del.Target.GetType().FullName) + "::" + (del.Method == null ? "null" : del.Method.Name) + Environment.NewLine;
				}
			}
			else if (value is Array)
			{
				foreach (object item in (Array)value)
				{
					// Each non-null, unvisited array element is walked as its own object.
					if (item != null && !processed.Contains(item))
						additionalData += DumpInternal(item);
				}
			}
			else if (value != null)
			{
				additionalData += DumpInternal(value);
			}
		}

		// Only this object's own handler lines are logged here; nested objects log theirs in their
		// own calls.
		if (!string.IsNullOrEmpty(result))
			Debug.Log(result);

		// Output is depth-first: this object's handlers come first, then the text of the objects
		// it references.
		result += additionalData;

		return result;
	}
}
