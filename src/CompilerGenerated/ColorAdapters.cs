/*
 * These classes let DOTween drive a colour through two delegates. ColorGetterAdapter exposes a
 * ColorFunc as a DOGetter<Color> and returns its value unchanged. ColorSetterAdapter exposes a
 * ColorSetterDelegate as a DOSetter<Color> and passes each tweened colour straight on. A colour
 * tween needs one of each to read its start value and write every step.
 */
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace CompilerGenerated {
	[Serializable]
	internal sealed class ColorGetterAdapter {
		protected ColorFunc source;

		public ColorGetterAdapter(ColorFunc from) {
			this.source = from;
		}

		public Color Invoke() {
			return this.source.Invoke();
		}

		public static DOGetter<Color> Adapt(ColorFunc from) {
			return new DOGetter<Color>(new ColorGetterAdapter(from).Invoke);
		}
	}

	[Serializable]
	internal sealed class ColorSetterAdapter {
		protected ColorSetterDelegate source;

		public ColorSetterAdapter(ColorSetterDelegate from) {
			this.source = from;
		}

		public void Invoke(Color x) {
			this.source.Invoke(x);
		}

		public static DOSetter<Color> Adapt(ColorSetterDelegate from) {
			return new DOSetter<Color>(new ColorSetterAdapter(from).Invoke);
		}
	}
}
