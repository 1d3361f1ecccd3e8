// Stand-in for the HOTween tweening library: the plug-ins that tween one property or field of a
// target, found by reflection, for each value type the scripts tween (float, int, Vector2,
// Vector3, Color).
using System;
using System.Reflection;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween.Plugins.Core {
	internal abstract class ABSTweenPlugin {
		internal string propName;
		PropertyInfo property;
		FieldInfo field;
		protected object startVal, endVal;

		/// The plug-in for a public property or field of the target; null (and a log line) when
		/// the target has none of that name and of a tweenable type.
		internal static ABSTweenPlugin Create(object target, string propName, object endValue) {
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
			Type type = target == null ? null : target.GetType();
			PropertyInfo property = null;
			FieldInfo field = null;
			if (type != null) {
				foreach (PropertyInfo p in type.GetProperties(flags))
					if (p.Name == propName && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0) {
						property = p;
						break;
					}
				if (property == null) field = type.GetField(propName, flags);
			}
			Type valueType = property != null ? property.PropertyType : field != null ? field.FieldType : null;
			ABSTweenPlugin plugin = valueType == typeof(float) ? new PlugFloat()
				: valueType == typeof(int) ? new PlugInt()
				: valueType == typeof(Vector2) ? new PlugVector2()
				: valueType == typeof(Vector3) ? new PlugVector3()
				: valueType == typeof(Color) ? (ABSTweenPlugin)new PlugColor()
				: null;
			if (plugin == null) {
				Debug.Log("HOTween: " + (type == null ? "null target" : type.Name) + " has no tweenable property or field \"" + propName + "\"");
				return null;
			}
			plugin.propName = propName;
			plugin.property = property;
			plugin.field = field;
			plugin.endVal = plugin.Convert(endValue);
			return plugin;
		}

		internal void Startup(object target) {
			startVal = property != null ? property.GetValue(target, null) : field.GetValue(target);
		}

		internal void Apply(object target, float factor) {
			Set(target, Interpolate(factor));
		}

		internal void SetEnd(object target) {
			Set(target, endVal);
		}

		void Set(object target, object value) {
			if (property != null) property.SetValue(target, value, null);
			else field.SetValue(target, value);
		}

		/// The end value given to Prop, as the plug-in's type.
		protected abstract object Convert(object value);

		/// The value between start and end at the eased factor (not clamped: some eases overshoot).
		protected abstract object Interpolate(float factor);
	}
}

namespace Holoville.HOTween.Plugins {
	internal class PlugFloat : ABSTweenPlugin {
		protected override object Convert(object value) { return System.Convert.ToSingle(value); }
		protected override object Interpolate(float factor) {
			float a = (float)startVal, b = (float)endVal;
			return a + (b - a) * factor;
		}
	}

	internal class PlugInt : ABSTweenPlugin {
		protected override object Convert(object value) { return System.Convert.ToInt32(value); }
		protected override object Interpolate(float factor) {
			int a = (int)startVal, b = (int)endVal;
			return Mathf.RoundToInt(a + (b - a) * factor);
		}
	}

	internal class PlugVector2 : ABSTweenPlugin {
		protected override object Convert(object value) { return value is Vector3 ? (Vector2)(Vector3)value : (Vector2)value; }
		protected override object Interpolate(float factor) {
			Vector2 a = (Vector2)startVal, b = (Vector2)endVal;
			return a + (b - a) * factor;
		}
	}

	internal class PlugVector3 : ABSTweenPlugin {
		protected override object Convert(object value) { return value is Vector2 ? (Vector3)(Vector2)value : (Vector3)value; }
		protected override object Interpolate(float factor) {
			Vector3 a = (Vector3)startVal, b = (Vector3)endVal;
			return a + (b - a) * factor;
		}
	}

	internal class PlugColor : ABSTweenPlugin {
		protected override object Convert(object value) { return (Color)value; }
		protected override object Interpolate(float factor) {
			Color a = (Color)startVal, b = (Color)endVal;
			return new Color(a.r + (b.r - a.r) * factor, a.g + (b.g - a.g) * factor, a.b + (b.b - a.b) * factor, a.a + (b.a - a.a) * factor);
		}
	}
}
