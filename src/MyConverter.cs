using System.Collections;

/// <summary>
/// Reads the rows of LevelsMap's path tables as the collections the map code walks: a row of
/// pointIndexes (an int[]) or of pointsPositions (a Hash[]) as a UnityScript Array, and one path
/// point (a Hash) as a Hashtable.
/// </summary>
public static class MyConverter {
	/// <summary>
	/// An Array is returned as it is; any other sequence is copied, in order, into a new Array.
	/// </summary>
	public static UnityScript.Lang.Array ToArray(object row) {
		UnityScript.Lang.Array array = row as UnityScript.Lang.Array;
		if (array != null) {
			return array;
		}
		array = new UnityScript.Lang.Array();
		foreach (object item in (IEnumerable) row) {
			array.Add(item);
		}
		return array;
	}

	/// <summary>
	/// A Hash is a Hashtable already and is returned as it is; any other dictionary is copied into
	/// a new Hashtable.
	/// </summary>
	public static Hashtable Tohashtable(object point) {
		Hashtable table = point as Hashtable;
		if (table != null) {
			return table;
		}
		return new Hashtable((IDictionary) point);
	}
}
