/*
 * Adapts typed delegates to the untyped ICallable interface, so script code can store and call
 * them all the same way. Each class holds one delegate, set in its constructor, and has two entry
 * points: Invoke, with the delegate's own signature, and Call, which takes an object array. Call
 * ignores the array when the delegate has no parameters, boxes any return value, and returns null
 * when the delegate returns nothing.
 */
using System;
using Boo.Lang;
using UnityEngine;

namespace CompilerGenerated {
	/// <summary>
	/// The callable types of the UnityScript scripts: each wraps a C# delegate, so that it can be
	/// passed where a Boo.Lang.ICallable is kept, and Call unpacks the arguments for it.
	/// </summary>
	[Serializable]
	public sealed class ActionCallable : ICallable {
		readonly Action fn;
		public ActionCallable(Action fn) { this.fn = fn; }
		public void Invoke() { fn(); }
		/// <summary>
		/// The args array is never read, so Call(null) or Call with extra items does the same as
		/// Invoke.
		/// </summary>
		public object Call(object[] args) { fn(); return null; }
	}

	[Serializable]
	public sealed class BoolFunc : ICallable {
		readonly Func<bool> fn;
		public BoolFunc(Func<bool> fn) { this.fn = fn; }
		public bool Invoke() { return fn(); }
		/// <summary>
		/// The bool result is boxed, so a caller gets a boxed true or false, never null.
		/// </summary>
		public object Call(object[] args) { return fn(); }
	}

	[Serializable]
	public sealed class GameStatusSetterDelegate : ICallable {
		readonly Func<int> fn;
		public GameStatusSetterDelegate(Func<int> fn) { this.fn = fn; }
		public int Invoke() { return fn(); }
		public object Call(object[] args) { return fn(); }
	}

	[Serializable]
	public sealed class IntAction : ICallable {
		readonly Action<int> fn;
		public IntAction(Action<int> fn) { this.fn = fn; }
		public void Invoke(int value) { fn(value); }
		/// <summary>
		/// Convert.ToInt32 accepts any convertible number or numeric string and rounds half to
		/// even, so 3.7f gives 4 and 2.5 gives 2; only args[0] is read, and an empty array throws
		/// IndexOutOfRangeException.
		/// </summary>
		public object Call(object[] args) { fn(Convert.ToInt32(args[0])); return null; }
	}

	[Serializable]
	public sealed class StringAction : ICallable {
		readonly Action<string> fn;
		public StringAction(Action<string> fn) { this.fn = fn; }
		public void Invoke(string value) { fn(value); }
		/// <summary>
		/// A plain cast: args[0] must be a string or null, and any other type throws
		/// InvalidCastException instead of being converted.
		/// </summary>
		public object Call(object[] args) { fn((string)args[0]); return null; }
	}

	[Serializable]
	public sealed class PointerClickHandler : ICallable {
		readonly Action<int, GameObject> fn;
		public PointerClickHandler(Action<int, GameObject> fn) { this.fn = fn; }
		public void Invoke(int index, GameObject item) { fn(index, item); }
		/// <summary>
		/// The index is converted as in IntAction, but the second item is cast, so it must be a
		/// GameObject or null.
		/// </summary>
		public object Call(object[] args) { fn(Convert.ToInt32(args[0]), (GameObject)args[1]); return null; }
	}

	[Serializable]
	public sealed class FloatSetterDelegate : ICallable {
		readonly Action<float> fn;
		public FloatSetterDelegate(Action<float> fn) { this.fn = fn; }
		public void Invoke(float value) { fn(value); }
		/// <summary>
		/// An int such as 2 becomes 2f, and a string is parsed with the current culture.
		/// </summary>
		public object Call(object[] args) { fn(Convert.ToSingle(args[0])); return null; }
	}

	[Serializable]
	public sealed class FloatGetterDelegate : ICallable {
		readonly Func<float> fn;
		public FloatGetterDelegate(Func<float> fn) { this.fn = fn; }
		public float Invoke() { return fn(); }
		public object Call(object[] args) { return fn(); }
	}

	[Serializable]
	public sealed class ColorFunc : ICallable {
		readonly Func<Color> fn;
		public ColorFunc(Func<Color> fn) { this.fn = fn; }
		public Color Invoke() { return fn(); }
		public object Call(object[] args) { return fn(); }
	}

	[Serializable]
	public sealed class ColorSetterDelegate : ICallable {
		readonly Action<Color> fn;
		public ColorSetterDelegate(Action<Color> fn) { this.fn = fn; }
		public void Invoke(Color value) { fn(value); }
		/// <summary>
		/// Unboxing needs a boxed Color exactly: a null item throws NullReferenceException, and a
		/// boxed Color32 or Vector4 throws InvalidCastException.
		/// </summary>
		public object Call(object[] args) { fn((Color)args[0]); return null; }
	}

	[Serializable]
	public sealed class Vector3Getter : ICallable {
		readonly Func<Vector3> fn;
		public Vector3Getter(Func<Vector3> fn) { this.fn = fn; }
		public Vector3 Invoke() { return fn(); }
		public object Call(object[] args) { return fn(); }
	}

	[Serializable]
	public sealed class Vector3Setter : ICallable {
		readonly Action<Vector3> fn;
		public Vector3Setter(Action<Vector3> fn) { this.fn = fn; }
		public void Invoke(Vector3 value) { fn(value); }
		public object Call(object[] args) { fn((Vector3)args[0]); return null; }
	}

	[Serializable]
	public sealed class Vector2Func : ICallable {
		readonly Func<Vector2> fn;
		public Vector2Func(Func<Vector2> fn) { this.fn = fn; }
		public Vector2 Invoke() { return fn(); }
		public object Call(object[] args) { return fn(); }
	}

	[Serializable]
	public sealed class DelayedTweenDelegate : ICallable {
		readonly Action fn;
		public DelayedTweenDelegate(Action fn) { this.fn = fn; }
		public void Invoke() { fn(); }
		public object Call(object[] args) { fn(); return null; }
	}
}
