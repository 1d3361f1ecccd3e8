/*
 * These classes let DOTween tween a Vector3 through two delegates. Vector3SetterAdapter exposes a
 * Vector3Setter as a DOSetter<Vector3> and forwards each tweened vector. Vector3GetterAdapter
 * exposes a Vector3Getter as a DOGetter<Vector3> and returns its value unchanged. A tween reads
 * its start vector through the getter and writes each step through the setter.
 */
using System;
using UnityEngine;

namespace CompilerGenerated {
	[Serializable]
	internal sealed class Vector3SetterAdapter {
		protected Vector3Setter source;

		public Vector3SetterAdapter(Vector3Setter from) {
			this.source = from;
		}

		public void Invoke(Vector3 translation) {
			this.source.Invoke(translation);
		}

		public static DG.Tweening.Core.DOSetter<Vector3> Adapt(Vector3Setter from) {
			return new DG.Tweening.Core.DOSetter<Vector3>(new Vector3SetterAdapter(from).Invoke);
		}
	}

	[Serializable]
	internal sealed class Vector3GetterAdapter {
		protected Vector3Getter source;

		public Vector3GetterAdapter(Vector3Getter from) {
			this.source = from;
		}

		public Vector3 Invoke() {
			return this.source.Invoke();
		}

		public static DG.Tweening.Core.DOGetter<Vector3> Adapt(Vector3Getter from) {
			return new DG.Tweening.Core.DOGetter<Vector3>(new Vector3GetterAdapter(from).Invoke);
		}
	}
}
