// Stand-in for Unity's script runtime (UnityScript.Lang.Array): not Unity's code,
// written from the game scripts' calls.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	// A list of any values that grows when an index past its end is set.
	public class Array : IEnumerable
	{
		readonly List<object> items = new List<object>();

		public int length { get { return items.Count; } }
		public object this[int index]
		{
			get { return items[index]; }
			set
			{
				while (items.Count <= index) items.Add(null);
				items[index] = value;
			}
		}
		public void push(object value) { items.Add(value); }
		public void Push(object value) { items.Add(value); }
		public void Add(object value) { items.Add(value); }
		public void RemoveAt(int index) { items.RemoveAt(index); }
		public Array Concat(ICollection values)
		{
			Array joined = new Array();
			joined.items.AddRange(items);
			foreach (object value in values) joined.items.Add(value);
			return joined;
		}
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}
}
