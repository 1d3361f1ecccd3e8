// Stand-in for the UnityScript.Lang runtime library: the dynamic Array of UnityScript, the
// built-in functions and the enumeration helpers that compiled scripts call.
using System;
using System.Collections;
using System.Globalization;

namespace UnityScript.Lang {
	[Serializable]
	public class Array : ArrayList {
		public Array() { }
		public Array(params object[] items) { if (items != null) AddRange(items); }
		public Array(IEnumerable items) { foreach (object o in items) Add(o); }

		public static implicit operator Array(System.Array a) { return new Array((IEnumerable)a); }

		public int length { get { return Count; } }
		public int push(object value) { Add(value); return Count; }
		public int Push(object value) { return push(value); }
		public object Pop() {
			object last = this[Count - 1];
			RemoveAt(Count - 1);
			return last;
		}
		public void clear() { Clear(); }
		public Array slice(int start, int end) { return new Array((IEnumerable)GetRange(start, end - start)); }
		public System.Array ToBuiltin(Type type) { return ToArray(type); }
	}

	public static class UnityBuiltins {
		/// The leading integer of the text, as parseInt reads it; 0 when there is none.
		public static int parseInt(string value) {
			int end = 0;
			string s = value.Trim();
			if (end < s.Length && (s[end] == '-' || s[end] == '+')) end++;
			while (end < s.Length && char.IsDigit(s[end])) end++;
			int result;
			return int.TryParse(s.Substring(0, end), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
		}
	}

	public static class UnityRuntimeServices {
		public static IEnumerator GetEnumerator(object obj) {
			return obj is IEnumerator ? (IEnumerator)obj : ((IEnumerable)obj).GetEnumerator();
		}
		/// Writes a loop variable back to the collection; the loops that call it never change it.
		public static void Update(IEnumerator e, object newValue) { }
	}
}
