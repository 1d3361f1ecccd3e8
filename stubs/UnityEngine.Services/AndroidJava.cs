// Stand-in for the engine's bridge to the device's native classes: runOnUiThread runs the runnable
// at once; every other call is logged with its arguments; a static object field is a plain
// object standing for that field.
using System;
using System.Linq;

namespace UnityEngine {
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject {
		readonly string name;

		internal AndroidJavaObject(string name) { this.name = name; }

		public void Call(string methodName, params object[] args) {
			if (methodName == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable) {
				((AndroidJavaRunnable)args[0])();
				return;
			}
			Log(methodName, args);
		}

		protected void Log(string methodName, object[] args) {
			Debug.Log("Native call " + name + "." + methodName + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")");
		}

		public override string ToString() { return name; }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }

		public void CallStatic(string methodName, params object[] args) { Log(methodName, args); }

		public T GetStatic<T>(string fieldName) {
			if (typeof(T) != typeof(AndroidJavaObject)) throw new NotSupportedException("Only object fields are read: " + fieldName);
			return (T)(object)new AndroidJavaObject(this + "." + fieldName);
		}
	}
}
