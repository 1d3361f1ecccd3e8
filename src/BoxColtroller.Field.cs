using UnityEngine;
using System.Collections;
using System;
using Holoville.HOTween;

/// <summary>
/// The board of the level: built from the level's description, put back to its start on a
/// restart, and brought into line with the saved tile values on an undo.
/// </summary>
public partial class BoxColtroller
{
	// The tile values as the level starts, [row][column]; refreshField copies them back, and they
	// tell which cells hold a rune or wood.
	private UnityScript.Lang.Array levelFieldArr = null;

	/// <summary>
	/// A board is an Array of row strings, then int[]{column, row} for the start, then an optional
	/// Hash of switchers: "swatch"+column+row to a list of {column, row, state} bridges, or to four
	/// ints {column1, row1, column2, row2} for a split. x is the row and y the column everywhere.
	/// </summary>
	public virtual void createField (int level, int marker)
	{
		UnityScript.Lang.Array description = getCurrentLevelMarkerDescription ();
		UnityScript.Lang.Array rows = new UnityScript.Lang.Array ();
		IList start = null;
		IDictionary switchers = null;

		for (int i = 0; i < description.length; i++)
		{
			var item = description[i];

			if (item is string)
				rows.push (item);
			else if (item is IDictionary)
				switchers = (IDictionary)item;
			else if (item is IList)
				start = (IList)item;
		}

		fieldArr = new UnityScript.Lang.Array ();
		levelFieldArr = new UnityScript.Lang.Array ();
		fieldGameElements = new UnityScript.Lang.Array ();
		switchersData = new Hashtable ();
		runeCount = 0;
		runeNumber = 1;
		mapMaxXPosition = rows.length - 1;
		mapMaxYPosition = 0;

		for (int x = 0; x < rows.length; x++)
		{
			var row = (string)rows[x];
			var fieldRow = new UnityScript.Lang.Array ();
			var levelRow = new UnityScript.Lang.Array ();

			for (int y = 0; y < row.Length; y++)
			{
				int tile = getTileType (row[y]);
				fieldRow.push (tile);
				levelRow.push (tile);
			}

			fieldArr.push (fieldRow);
			levelFieldArr.push (levelRow);
			mapMaxYPosition = Mathf.Max (mapMaxYPosition, row.Length - 1);
		}

		// Switcher lists become script Arrays, as checkButtons reads them; a split target stays
		// four ints.
		if (switchers != null)
		{
			foreach (DictionaryEntry entry in switchers)
				switchersData[entry.Key] = toScriptArray (entry.Value);
		}

		boxPoistion = Vector2.zero;
		if (start != null)
			boxPoistion = new Vector2 (System.Convert.ToSingle (start[1]), System.Convert.ToSingle (start[0]));
		levelboxPosition = boxPoistion;

		toCombineObjectTiles = createCombineGroup ("Tiles");
		toCombineObjectCollumns = createCombineGroup ("Collumns");

		for (int x = 0; x < fieldArr.length; x++)
		{
			var fieldRow = (UnityScript.Lang.Array)fieldArr[x];

			for (int y = 0; y < fieldRow.length; y++)
				buildTile (x, y, System.Convert.ToInt32 (fieldRow[y]));
		}

		if (level == 0)
			processStage1Background ();
		else if (level == 1)
			processStage2Background ();

		toCombineObjectTiles = combineGroup (toCombineObjectTiles, true);
		toCombineObjectCollumns = combineGroup (toCombineObjectCollumns, false);
	}

	/// <summary>
	/// Tile characters of the level boards: ' ' empty, b rock, e portal, s round button, l and r
	/// closed bridges, L and R open bridges, f wood, h square button, d split button, B rune on
	/// rock, F rune on wood.
	/// </summary>
	private static int getTileType (char tile)
	{
		switch (tile)
		{
		case 'b': return SIMPLE_BLOCK;
		case 'e': return RESULT_HOLE;
		case 's': return PART_BUTTON;
		case 'l': return CLOSED_LEFT_BRIDGE;
		case 'r': return CLOSED_RIGHT_BRIDGE;
		case 'L': return OPENED_LEFT_BRIDGE;
		case 'R': return OPENED_RIGHT_BRIDGE;
		case 'f': return WOOD_ELEMENT;
		case 'h': return FULL_BUTTON;
		case 'd': return BUTTON_DEVIDER;
		case 'B': return SIMPLE_BLOCK_WITH_CRYSTAL;
		case 'F': return WOOD_ELEMENT_WITH_CRYSTAL;
		default: return EMPTY_AREA;
		}
	}

	private static object toScriptArray (object value)
	{
		if (value is string || !(value is IEnumerable))
			return value;

		var result = new UnityScript.Lang.Array ();
		foreach (object item in (IEnumerable)value)
			result.push (toScriptArray (item));
		return result;
	}

	private GameObject createCombineGroup (string groupName)
	{
		var group = (GameObject)Instantiate (Resources.Load ("MeshCombiner", typeof(GameObject)));
		group.transform.parent = rootGameObject.transform;
		group.name = groupName;
		return group;
	}

	/// <summary>
	/// MeshCombiner destroys the group and returns the merged object, which is kept instead. A
	/// group with no children is kept as it is, since the combiner needs one.
	/// </summary>
	private GameObject combineGroup (GameObject group, bool isRecieveShadows)
	{
		if (group.transform.childCount == 0)
			return group;

		return (group.GetComponent (typeof(MeshCombiner)) as MeshCombiner).combineChildrenMeshes (0, isRecieveShadows);
	}

	private void buildTile (int x, int y, int tile)
	{
		if (tile == SIMPLE_BLOCK)
			buildRock (x, y);
		else if (tile == RESULT_HOLE)
			buildPortal (x, y);
		else if (tile == PART_BUTTON)
			buildPartButton (x, y);
		else if (tile == CLOSED_LEFT_BRIDGE || tile == CLOSED_RIGHT_BRIDGE)
			buildBridgeElement (x, y, false);
		else if (tile == OPENED_LEFT_BRIDGE || tile == OPENED_RIGHT_BRIDGE)
			buildBridgeElement (x, y, true);
		else if (tile == WOOD_ELEMENT)
			buildWoodElement (x, y);
		else if (tile == FULL_BUTTON)
			buildFullButton (x, y);
		else if (tile == BUTTON_DEVIDER)
			buildButtonDevider (x, y);
		else if (tile == SIMPLE_BLOCK_WITH_CRYSTAL)
		{
			buildRockWithCrystal (x, y);
			runeCount++;
		}
		else if (tile == WOOD_ELEMENT_WITH_CRYSTAL)
		{
			buildWoodWithCrystal (x, y);
			runeCount++;
		}
	}

	public virtual void buildPortal (int x, int y)
	{
		var portalObject = (GameObject)Instantiate (Resources.Load (currentSkin.getPortalBlock (), typeof(GameObject)));
		portalObject.transform.parent = rootGameObject.transform;
		portalObject.name = "portal";
		portalObject.transform.position = new Vector3 (x * cellSize, cellYposition, y * cellSize);

		fieldGameElements.push (portalObject);
		portalX = x;
		portalY = y;
	}

	public virtual void refreshField ()
	{
		UndoField (levelFieldArr);
	}

	/// <summary>
	/// Copies the saved tile values into fieldArr (they may be fieldArr itself) and sets bridges,
	/// runes and wood to match. Nothing is saved before the first move, so null means the level's
	/// start. A broken wood tile keeps its value, so every wood tile is put back.
	/// </summary>
	public virtual void UndoField (UnityScript.Lang.Array savedFieldArr)
	{
		if (savedFieldArr == null)
			savedFieldArr = levelFieldArr;

		for (int x = 0; x < fieldArr.length; x++)
		{
			var fieldRow = (UnityScript.Lang.Array)fieldArr[x];
			var savedRow = (UnityScript.Lang.Array)savedFieldArr[x];
			var levelRow = (UnityScript.Lang.Array)levelFieldArr[x];

			for (int y = 0; y < fieldRow.length; y++)
			{
				int value = System.Convert.ToInt32 (savedRow[y]);
				int levelValue = System.Convert.ToInt32 (levelRow[y]);
				fieldRow[y] = value;

				if (value >= CLOSED_LEFT_BRIDGE && value <= OPENED_RIGHT_BRIDGE)
					setBridgeOpened (x, y, value >= OPENED_LEFT_BRIDGE);

				if (levelValue == SIMPLE_BLOCK_WITH_CRYSTAL || levelValue == WOOD_ELEMENT_WITH_CRYSTAL)
					setRuneVisible (x, y, value == levelValue);

				if (levelValue == WOOD_ELEMENT || levelValue == WOOD_ELEMENT_WITH_CRYSTAL)
					restoreWood (x, y);
			}
		}
	}

	/// <summary>
	/// Looked up among this board's elements rather than by GameObject.Find, since a board
	/// destroyed in the same frame still holds objects of the same names.
	/// </summary>
	private GameObject findFieldElement (string elementName)
	{
		for (int i = 0; i < fieldGameElements.length; i++)
		{
			var element = fieldGameElements[i] as GameObject;
			if (element != null && element.name == elementName)
				return element;
		}
		return null;
	}

	private void setBridgeOpened (int x, int y, bool opened)
	{
		var bridgeObject = findFieldElement ("bridge" + x + "_" + y);
		if (bridgeObject == null)
			return;

		HOTween.Kill (bridgeObject.transform);
		// The heights buildBridgeElement uses.
		bridgeObject.transform.position = new Vector3 (x * cellSize, opened ? cellYposition : cellYposition - cellSize * 1.5f, y * cellSize);
	}

	private void setRuneVisible (int x, int y, bool visible)
	{
		var runeObject = findFieldElement ("rune_" + x + "_" + y);
		if (runeObject == null)
			return;

		// The parts collectRune hides.
		runeObject.transform.Find ("runeWithGlowWrapper").gameObject.SetActive (visible);
		runeObject.transform.Find ("New Sprite").gameObject.SetActive (visible);
	}

	private void restoreWood (int x, int y)
	{
		var woodElementObject = findFieldElement ("wood" + x + "_" + y);
		if (woodElementObject == null)
			return;

		// Undoes playWoodDestroy: the break animation flag and the fall.
		HOTween.Kill (woodElementObject.transform);
		((Animator)woodElementObject.GetComponent (typeof(Animator))).SetBool ("Play", false);
		woodElementObject.transform.position = new Vector3 (x * cellSize, cellYposition, y * cellSize);
	}
}
