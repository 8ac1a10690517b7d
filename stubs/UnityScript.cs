// Stand-ins for UnityScript's Array (UnityScript.Lang) and Boo's RuntimeServices.Coerce (Boo.Lang, which
// no registry serves): the members the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly List<object> items = new List<object>();

		public int length { get { return items.Count; } }
		public object this[int index] { get { return items[index]; } }

		public void Add(object value) { items.Add(value); }
		public void Push(object value) { items.Add(value); }
		public void Clear() { items.Clear(); }
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }

		/// <summary>Takes the first item out; null when empty.</summary>
		public object Shift()
		{
			if (items.Count == 0)
				return null;
			object first = items[0];
			items.RemoveAt(0);
			return first;
		}
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>Turns a UnityScript Array into a typed array; anything else is returned as it is.</summary>
		public static object Coerce(object value, Type toType)
		{
			if (!(value is UnityScript.Lang.Array source) || !toType.IsArray)
				return value;
			Array result = Array.CreateInstance(toType.GetElementType(), source.length);
			for (int i = 0; i < source.length; i++)
				result.SetValue(source[i], i);
			return result;
		}
	}
}
