// Stand-in for the Boo.Lang runtime library that UnityScript-compiled scripts call: ICallable,
// Hash and the RuntimeServices helpers (coercion, equality, "+" over mixed values).
using System;
using System.Collections;
using System.Globalization;

namespace Boo.Lang {
	public interface ICallable {
		object Call(object[] args);
	}

	[Serializable]
	public class Hash : Hashtable {
		public Hash() { }
	}
}

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		/// The value converted to the type, as a UnityScript assignment does; null and a value of the type pass through.
		public static object Coerce(object value, Type toType) {
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (toType.IsArray && value is UnityScript.Lang.Array) return ((UnityScript.Lang.Array)value).ToBuiltin(toType.GetElementType());
			if (toType == typeof(UnityScript.Lang.Array) && value is IEnumerable) return new UnityScript.Lang.Array((IEnumerable)value);
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(toType)) return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			return value;
		}

		public static bool EqualityOperator(object lhs, object rhs) {
			if (lhs is UnityEngine.Object || rhs is UnityEngine.Object) return (lhs as UnityEngine.Object) == (rhs as UnityEngine.Object);
			if (lhs == null || rhs == null) return lhs == null && rhs == null;
			if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			return lhs.Equals(rhs);
		}

		/// "+" over two values: numbers add, anything with a string joins as text.
		public static object op_Addition(object lhs, object rhs) {
			if (IsNumber(lhs) && IsNumber(rhs)) {
				if (lhs is int && rhs is int) return (int)lhs + (int)rhs;
				return Convert.ToSingle(lhs) + Convert.ToSingle(rhs);
			}
			return ToText(lhs) + ToText(rhs);
		}
		public static string op_Addition(string lhs, object rhs) { return lhs + ToText(rhs); }
		public static string op_Addition(object lhs, string rhs) { return ToText(lhs) + rhs; }
		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }

		static string ToText(object o) { return Convert.ToString(o, CultureInfo.InvariantCulture); }
		static bool IsNumber(object o) { return o is int || o is float || o is double || o is long; }

		public static bool ToBool(object o) {
			if (o == null) return false;
			if (o is bool) return (bool)o;
			if (o is UnityEngine.Object) return (UnityEngine.Object)o;
			if (IsNumber(o)) return Convert.ToDouble(o) != 0;
			if (o is string) return ((string)o).Length > 0;
			return true;
		}

		public static bool UnboxBoolean(object o) { return ToBool(o); }
	}
}
