/*
 * These classes let DOTween tween a float through two delegates. FloatGetterAdapter exposes a
 * FloatGetterDelegate as a DOGetter<float> and returns its value unchanged. FloatSetterAdapter
 * exposes a FloatSetterDelegate as a DOSetter<float> and forwards each tweened value. A tween
 * reads the start value through the getter and writes every step through the setter.
 */
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace CompilerGenerated {
	[Serializable]
	internal sealed class FloatGetterAdapter {
		protected FloatGetterDelegate source;

		public FloatGetterAdapter(FloatGetterDelegate from) {
			this.source = from;
		}

		public float Invoke() {
			return this.source.Invoke();
		}

		public static DOGetter<float> Adapt(FloatGetterDelegate from) {
			return new DOGetter<float>(new FloatGetterAdapter(from).Invoke);
		}
	}

	[Serializable]
	internal sealed class FloatSetterAdapter {
		protected FloatSetterDelegate source;

		public FloatSetterAdapter(FloatSetterDelegate from) {
			this.source = from;
		}

		public void Invoke(float seconds) {
			this.source.Invoke(seconds);
		}

		public static DOSetter<float> Adapt(FloatSetterDelegate from) {
			return new DOSetter<float>(new FloatSetterAdapter(from).Invoke);
		}
	}
}
