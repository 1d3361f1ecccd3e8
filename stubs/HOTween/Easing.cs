// Stand-in for the HOTween tweening library: the ease types the scripts name (and the library's
// default, EaseOutQuart), with the standard ease formulas.
namespace Holoville.HOTween {
	public enum EaseType {
		Linear,
		EaseInCubic,
		EaseOutCubic,
		EaseInOutCubic,
		EaseOutQuart,
		EaseOutBack,
		EaseOutBounce
	}
}

namespace Holoville.HOTween.Core.Easing {
	internal static class EaseCurve {
		/// The eased factor for the elapsed fraction t (0 to 1) of a tween.
		internal static float Evaluate(EaseType ease, float t) {
			switch (ease) {
			case EaseType.EaseInCubic:
				return t * t * t;
			case EaseType.EaseOutCubic:
				t -= 1;
				return t * t * t + 1;
			case EaseType.EaseInOutCubic:
				t *= 2;
				if (t < 1) return 0.5f * t * t * t;
				t -= 2;
				return 0.5f * (t * t * t + 2);
			case EaseType.EaseOutQuart:
				t -= 1;
				return 1 - t * t * t * t;
			case EaseType.EaseOutBack:
				const float s = 1.70158f;
				t -= 1;
				return t * t * ((s + 1) * t + s) + 1;
			case EaseType.EaseOutBounce:
				if (t < 1 / 2.75f) return 7.5625f * t * t;
				if (t < 2 / 2.75f) {
					t -= 1.5f / 2.75f;
					return 7.5625f * t * t + 0.75f;
				}
				if (t < 2.5f / 2.75f) {
					t -= 2.25f / 2.75f;
					return 7.5625f * t * t + 0.9375f;
				}
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default:
				return t;
			}
		}
	}
}
