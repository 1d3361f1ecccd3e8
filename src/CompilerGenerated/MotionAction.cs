using System;
using DG.Tweening.Core;
using UnityEngine;

namespace CompilerGenerated {
	/// <summary>
	/// Lets a FloatGetterDelegate supply the start value of a DOTween float tween.
	/// </summary>
	[Serializable]
	internal sealed class FuFloatGetterAdapter {
		protected FloatGetterDelegate source;

		public FuFloatGetterAdapter(FloatGetterDelegate from) {
			this.source = from;
		}

		public float Invoke() {
			return this.source.Invoke();
		}

		public static DOGetter<float> Adapt(FloatGetterDelegate from) {
			return new DOGetter<float>(new FuFloatGetterAdapter(from).Invoke);
		}
	}

	/// <summary>
	/// Each interpolated float from DOTween is forwarded unchanged to the wrapped setter on every
	/// update.
	/// </summary>
	[Serializable]
	internal sealed class FvFloatSetterAdapter {
		protected FloatSetterDelegate source;

		public FvFloatSetterAdapter(FloatSetterDelegate from) {
			this.source = from;
		}

		public void Invoke(float seconds) {
			this.source.Invoke(seconds);
		}

		public static DOSetter<float> Adapt(FloatSetterDelegate from) {
			return new DOSetter<float>(new FvFloatSetterAdapter(from).Invoke);
		}
	}
}
