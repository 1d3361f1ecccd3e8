using UnityEngine;

/// <summary>
/// Copies of a vector with one component replaced, so a position, scale or size can be changed in
/// one assignment (transform properties return copies and cannot be changed member by member).
/// </summary>
public static class VectorExtensions {
	public static Vector3 WithX(this Vector3 vector, float x) {
		vector.x = x;
		return vector;
	}

	public static Vector3 WithY(this Vector3 vector, float y) {
		vector.y = y;
		return vector;
	}

	public static Vector2 WithX(this Vector2 vector, float x) {
		vector.x = x;
		return vector;
	}
}
