// Stand-in for the DOTween tweening library: the getter and setter delegates, the tween that
// goes through them, and the plug-in option types that name a tween's value type.
using System;

namespace DG.Tweening.Core {
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	/// A tween of a T1 value, read with the getter when it starts and written with the setter
	/// each frame, to the end value of type T2.
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct {
		readonly DOGetter<T1> getter;
		readonly DOSetter<T1> setter;
		readonly T2 endValue;
		readonly Func<T1, T2, float, T1> lerp;
		T1 startValue;

		internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp) {
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
			this.lerp = lerp;
		}

		internal override void Startup() {
			startValue = getter();
		}

		internal override void Apply(float factor) {
			setter(lerp(startValue, endValue, factor));
		}
	}
}

namespace DG.Tweening.Plugins.Options {
	public struct FloatOptions {
	}

	public struct ColorOptions {
	}

	public struct VectorOptions {
	}
}
