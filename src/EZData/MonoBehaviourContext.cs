/*
 * Lets a MonoBehaviour act as a data-binding context, with each lookup forwarding to the static
 * Context helpers and this component as the root. The Find calls also pass a converter that turns
 * the node found at the path into a command delegate, an enum property or a collection.
 */
using System;
using System.Linq.Expressions;
using UnityEngine;

namespace EZData
{
	public class MonoBehaviourContext : MonoBehaviour, IContext
	{
		#region IContext implementation

		public Delegate FindCommand (string path, IBinding binding)
		{
			return Context.Find <Delegate> (this, path, binding, Context.NodeToDelegate0);
		}

		public Property <T> FindProperty<T> (string path, IBinding binding)
		{
			return Context.FindProperty<T>(this, path, binding);
		}

		public Property<int> FindEnumProperty (string path, IBinding binding)
		{
			return Context.Find <Property <int>> (this, path, binding, Context.NodeToEnumProperty);
		}

		public Collection FindCollection (string path, IBinding binding)
		{
			return Context.Find <Collection> (this, path, binding, Context.NodeToCollection);
		}

		#endregion

		#region IContext Additions
		public Property FindProperty (string path, IBinding binding)
		{
			return Context.FindProperty(this, path, binding);
		}
		#endregion
		
	}
}
