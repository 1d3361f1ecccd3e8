using System;
using Boo.Lang;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The levels of the 3 stages, 13 each, as boards in the tutorial boards' form (see
/// BoxColtroller.createField): the rows of tiles, then int[]{column, row} for the start, then an
/// optional Hash of switchers. Tiles: ' ' empty, b rock, e portal, s round button, l and r closed
/// bridges, L and R open bridges, f wood, h square button, d split button, B rune on rock, F rune
/// on wood. A switcher maps "swatch"+column+row to {column, row, state} bridge entries (state
/// "onoff" toggles, "on" only opens, "off" only closes) or, for a split button, to the two small
/// blocks' cells {column1, row1, column2, row2}.
/// Each level has a walkthrough in the codes Update reads: 38 row-1, 40 row+1, 39 column+1,
/// 37 column-1, 32 swap the small blocks.
/// </summary>
public static class Levels
{
	private const int STAGES_COUNT = 3;
	private const int MARKERS_COUNT = 13;

	/// <summary>
	/// A board and its walkthrough.
	/// </summary>
	private class LevelData
	{
		public readonly object[] description;
		public readonly int[] walkthrough;

		public LevelData(object[] description, int[] walkthrough)
		{
			this.description = description;
			this.walkthrough = walkthrough;
		}
	}

	private static readonly LevelData[][] levels = new LevelData[STAGES_COUNT][]
	{
		// Stage 1 (cave)
		new LevelData[MARKERS_COUNT]
		{
			// 1: open field: roll to the portal
			new LevelData(new object[]
			{
				"bbbbb   ",
				"bbbbb   ",
				"bbbbbbbb",
				"   bbbeb",
				"   bbbbb",
				new int[] { 1, 1 }
			}, new int[] { 39, 38, 39, 40, 37, 40, 39, 39 }),
			// 2: two-wide corner corridor
			new LevelData(new object[]
			{
				"bbb      ",
				"bbb      ",
				"bbb      ",
				"bbbbbbbbb",
				"bbbbbbbbb",
				"      beb",
				"      bbb",
				new int[] { 1, 0 }
			}, new int[] { 40, 39, 40, 39, 40, 39, 39, 40, 39, 38, 37, 40 }),
			// 3: one-wide path: stand on the corners
			new LevelData(new object[]
			{
				"bbb     ",
				"bbbbbbbb",
				"bbb    b",
				"       b",
				"       b",
				"       b",
				"       b",
				"    ebbb",
				new int[] { 1, 1 }
			}, new int[] { 39, 39, 39, 39, 40, 40, 40, 40, 37, 37 }),
			// 4: wood: cross it lying, never upright
			new LevelData(new object[]
			{
				"bbb      ",
				"bbbffffbb",
				"bbbffffbb",
				"     bbbb",
				"     bbeb",
				"     bbbb",
				new int[] { 1, 1 }
			}, new int[] { 39, 40, 37, 38, 39, 40, 37, 38, 38, 39, 40, 39, 39, 39, 39, 39, 40, 37, 40, 39 }),
			// 5: round button opens a bridge
			new LevelData(new object[]
			{
				"bbbb  bbb",
				"bsbbllbeb",
				"bbbb  bbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch11", new object[][] { new object[] { 4, 1, "onoff" }, new object[] { 5, 1, "onoff" } } }
				}
			}, new int[] { 40, 39, 38, 39, 40, 39, 39, 39 }),
			// 6: square button needs the block upright
			new LevelData(new object[]
			{
				"bbb      ",
				"bhb  bbb ",
				"bbbrrbebb",
				"bbb  bbb ",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch11", new object[][] { new object[] { 3, 2, "onoff" }, new object[] { 4, 2, "onoff" } } }
				}
			}, new int[] { 39, 40, 37, 40, 39, 38, 40, 37, 38, 39, 40, 39, 39, 39 }),
			// 7: two runes on rock
			new LevelData(new object[]
			{
				"bbbbB ",
				"bbbbbb",
				"Bbbbbb",
				"  bbeb",
				"  bbbb",
				new int[] { 1, 1 }
			}, new int[] { 39, 38, 37, 40, 37, 39, 38, 39, 39, 40, 40 }),
			// 8: a rune in the middle of wood
			new LevelData(new object[]
			{
				"bbb     ",
				"bbffffbb",
				"bbfBffbb",
				"bbffffbb",
				"     beb",
				"     bbb",
				new int[] { 0, 0 }
			}, new int[] { 39, 40, 40, 39, 39, 38, 39, 40, 40 }),
			// 9: one round button opens two bridges
			new LevelData(new object[]
			{
				"bbbb  bbb ",
				"bbbbllbbb ",
				"bsbb  bbb ",
				"       r  ",
				"       r  ",
				"      beb ",
				"      bbb ",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch12", new object[][] { new object[] { 4, 1, "onoff" }, new object[] { 5, 1, "onoff" }, new object[] { 7, 3, "onoff" }, new object[] { 7, 4, "onoff" } } }
				}
			}, new int[] { 39, 40, 40, 38, 39, 39, 39, 39, 40, 37, 38, 39, 40, 40, 40 }),
			// 10: an open bridge; the round button would shut it
			new LevelData(new object[]
			{
				"bbbb      ",
				"bbbbLLbbbb",
				"bbbs  bbeb",
				"      bbbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch32", new object[][] { new object[] { 4, 1, "off" }, new object[] { 5, 1, "off" } } }
				}
			}, new int[] { 40, 39, 39, 38, 37, 40, 39, 39, 39, 39, 40, 39 }),
			// 11: rune on wood: take it lying
			new LevelData(new object[]
			{
				"bbb    ",
				"bbbffbb",
				"bbbfFfb",
				"   ffbb",
				"   bbeb",
				"   bbbb",
				new int[] { 0, 0 }
			}, new int[] { 40, 39, 39, 39, 39, 39, 40, 37, 40, 39 }),
			// 12: bridge, wood and a rune
			new LevelData(new object[]
			{
				"bbbb  bbbb",
				"bsbbrrbbBb",
				"bbbb  bffb",
				"      bffb",
				"      bbeb",
				"      bbbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch11", new object[][] { new object[] { 4, 1, "onoff" }, new object[] { 5, 1, "onoff" } } }
				}
			}, new int[] { 39, 40, 39, 39, 39, 39, 39, 40, 37, 40 }),
			// 13: cross the open bridge; the square button would shut it
			new LevelData(new object[]
			{
				"bbb  bbb ",
				"bhbRRbsb ",
				"bbb  bbb ",
				"     llb ",
				"     beb ",
				"     bbb ",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch11", new object[][] { new object[] { 3, 1, "off" }, new object[] { 4, 1, "off" } } },
					{ "swatch61", new object[][] { new object[] { 5, 3, "onoff" }, new object[] { 6, 3, "onoff" } } }
				}
			}, new int[] { 39, 40, 39, 39, 39, 40, 40 })
		},
		// Stage 2 (desert)
		new LevelData[MARKERS_COUNT]
		{
			// 1: split button: two small blocks meet and join
			new LevelData(new object[]
			{
				"bbbb  bbbb",
				"bbbb  b  b",
				"bbdb  b  b",
				"bbbb  bbbb",
				"        bb",
				"       bbb",
				"       beb",
				"       bbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch22", new int[] { 6, 0, 9, 3 } }
				}
			}, new int[] { 40, 39, 39, 40, 37, 38, 39, 40, 40, 40, 32, 37, 37, 39, 40, 40 }),
			// 2: a wide wooden floor
			new LevelData(new object[]
			{
				"bbbb      ",
				"bbbbffffbb",
				"bbbbffffbb",
				"    ff  bb",
				"    bb bbb",
				"       beb",
				"       bbb",
				new int[] { 0, 0 }
			}, new int[] { 39, 39, 40, 39, 39, 39, 39, 39, 40, 40, 39, 40, 37, 38, 39, 38, 37, 40 }),
			// 3: stand on the square button, cross the bridge
			new LevelData(new object[]
			{
				"bbbb  bbbb",
				"bbbbllbbeb",
				"bbhb  bbbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch22", new object[][] { new object[] { 4, 1, "onoff" }, new object[] { 5, 1, "onoff" } } }
				}
			}, new int[] { 39, 40, 40, 39, 38, 37, 40, 37, 38, 39, 39, 39, 39, 39 }),
			// 4: three runes on rock
			new LevelData(new object[]
			{
				"bbbbb  ",
				"bbbbbB ",
				"bBbbbbb",
				"  bbbbb",
				"  bbebb",
				"   Bbb ",
				new int[] { 0, 0 }
			}, new int[] { 40, 39, 39, 40, 39, 40, 40, 38, 39, 38, 38, 40, 37, 40 }),
			// 5: one button only opens, the other only closes
			new LevelData(new object[]
			{
				"bbbb  bbbb",
				"bsbbllbbbb",
				"bbbb  bsbb",
				"      bbeb",
				"      bbbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch11", new object[][] { new object[] { 4, 1, "on" }, new object[] { 5, 1, "on" } } },
					{ "swatch72", new object[][] { new object[] { 4, 1, "off" }, new object[] { 5, 1, "off" } } }
				}
			}, new int[] { 39, 40, 39, 39, 39, 39, 38, 39, 40, 37, 40 }),
			// 6: split, a rune on the loop
			new LevelData(new object[]
			{
				"bbbb  bbB",
				"bbbb  b b",
				"bbdb  bbb",
				"bbbb  bb ",
				"     bbbb",
				"     bbeb",
				"     bbbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch22", new int[] { 6, 0, 8, 2 } }
				}
			}, new int[] { 40, 39, 39, 40, 37, 38, 39, 40, 32, 38, 38, 37, 37, 40, 40, 39, 40 }),
			// 7: bridge, then a rune on wood
			new LevelData(new object[]
			{
				"bbbb    ",
				"bsbbrrbb",
				"bbbb  Fb",
				"      fb",
				"     bbb",
				"     beb",
				"     bbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch11", new object[][] { new object[] { 4, 1, "onoff" }, new object[] { 5, 1, "onoff" } } }
				}
			}, new int[] { 39, 40, 39, 39, 39, 40, 39, 40, 37, 40, 39, 38, 37, 40 }),
			// 8: collect three runes on an open field
			new LevelData(new object[]
			{
				"Bbbbbbb ",
				"bbbbbbb ",
				"bbbbbbbB",
				"bbbBbbbb",
				"  bbbbbb",
				"  bbbbeb",
				"   bbbbb",
				new int[] { 1, 1 }
			}, new int[] { 40, 39, 38, 37, 38, 39, 40, 40, 39, 38, 39, 39, 37, 40, 39, 40 }),
			// 9: a small block opens the way for the other
			new LevelData(new object[]
			{
				"bbbb     ",
				"bbbb bbb ",
				"bbdb bsb ",
				"bbbb bbb ",
				"      l  ",
				"  bbbbbb ",
				"  b bbeb ",
				"  bbbbbb ",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch22", new int[] { 5, 1, 2, 6 } },
					{ "swatch62", new object[][] { new object[] { 6, 4, "onoff" } } }
				}
			}, new int[] { 40, 39, 39, 40, 37, 38, 39, 40, 39, 40, 40, 32, 38, 39, 39, 39, 39, 40 }),
			// 10: square button, wood, and a bridge
			new LevelData(new object[]
			{
				"bbbb      ",
				"bbbb      ",
				"bhbbrrbbb ",
				"bbbb  fff ",
				"      fff ",
				"      bbbb",
				"      bbeb",
				"      bbbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch12", new object[][] { new object[] { 4, 2, "onoff" }, new object[] { 5, 2, "onoff" } } }
				}
			}, new int[] { 40, 39, 40, 39, 38, 37, 39, 39, 39, 39, 40, 39, 40, 37, 40, 39 }),
			// 11: two square buttons, one bridge each
			new LevelData(new object[]
			{
				"bbbb  bbbb",
				"bbbbrrbbbb",
				"bhbb  bbhb",
				"       l  ",
				"       l  ",
				"     bbbb ",
				"     bbeb ",
				"     bbbb ",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch12", new object[][] { new object[] { 4, 1, "onoff" }, new object[] { 5, 1, "onoff" } } },
					{ "swatch82", new object[][] { new object[] { 7, 3, "onoff" }, new object[] { 7, 4, "onoff" } } }
				}
			}, new int[] { 40, 39, 38, 39, 40, 40, 37, 38, 39, 40, 37, 38, 39, 39, 39, 39, 40, 39, 38, 37, 40, 40, 40, 37, 40, 39 }),
			// 12: small blocks may stand on wood
			new LevelData(new object[]
			{
				"bbbb ffbbb",
				"bbbb f   b",
				"bbdb fffbb",
				"bbbb     b",
				"       bbb",
				"       bbb",
				"       beb",
				"       bbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch22", new int[] { 5, 0, 9, 1 } }
				}
			}, new int[] { 40, 39, 39, 40, 37, 38, 39, 40, 40, 39, 39, 39, 39, 40, 40, 37, 40 }),
			// 13: bridge, wood and runes on both
			new LevelData(new object[]
			{
				"bbbb   bbb",
				"bsbbrrbbBb",
				"bbbb   ffb",
				"    bbbffb",
				"    bFbbbb",
				"    bbbbeb",
				"    bbbbbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch11", new object[][] { new object[] { 4, 1, "onoff" }, new object[] { 5, 1, "onoff" } } }
				}
			}, new int[] { 39, 40, 39, 39, 39, 39, 40, 40, 37, 40, 37, 40, 39, 38, 39 })
		},
		// Stage 3 (sky)
		new LevelData[MARKERS_COUNT]
		{
			// 1: the bridge is already open
			new LevelData(new object[]
			{
				"bbbb   bbb",
				"bbbbRRbbeb",
				"bbbb  bbbb",
				new int[] { 0, 0 }
			}, new int[] { 40, 39, 39, 38, 37, 40, 39, 39, 39, 39, 39 }),
			// 2: runes on rock and on wood
			new LevelData(new object[]
			{
				"bbbbB   ",
				"bbffff  ",
				"bbfFffbb",
				"bbffffbb",
				"    bbeb",
				"    bbbb",
				new int[] { 0, 0 }
			}, new int[] { 40, 39, 38, 39, 39, 37, 40, 37, 40, 39, 39, 39, 39, 39, 40 }),
			// 3: split: move one block, then the other
			new LevelData(new object[]
			{
				"bbbb      ",
				"bbbb    b ",
				"bbdb  bbbb",
				"bbbb  b bb",
				"      bbbb",
				"       bbb",
				"       beb",
				"       bbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch22", new int[] { 8, 1, 6, 4 } }
				}
			}, new int[] { 40, 39, 39, 40, 37, 38, 39, 40, 40, 40, 40, 32, 39, 39, 40 }),
			// 4: round button: press it once, not twice
			new LevelData(new object[]
			{
				"bbbb      ",
				"bbbb  bbbb",
				"bbsbllbbeb",
				"bbbb  bbbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch22", new object[][] { new object[] { 4, 2, "onoff" }, new object[] { 5, 2, "onoff" } } }
				}
			}, new int[] { 39, 40, 40, 39, 39, 39, 39, 38, 39, 40, 37, 38, 37, 40, 39 }),
			// 5: two ways: over the bridge or along the wood
			new LevelData(new object[]
			{
				"bbbbbb  ",
				"bhbbfbB ",
				"bbbbfbbb",
				"  rr fbb",
				"  bb  bb",
				"  beb bb",
				"  bbbbbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch11", new object[][] { new object[] { 2, 3, "onoff" }, new object[] { 3, 3, "onoff" } } }
				}
			}, new int[] { 40, 39, 38, 39, 40, 37, 39, 38, 39, 40, 37, 38, 39, 40, 39, 37, 40, 37, 40, 40 }),
			// 6: one button shuts the bridge behind and opens the one ahead
			new LevelData(new object[]
			{
				"bbbb  bbbb",
				"bbbbRRbbsb",
				"bbbb  bbbb",
				"       bb ",
				"       ll ",
				"      bbbb",
				"      bbeb",
				"      bbbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch81", new object[][] { new object[] { 4, 1, "onoff" }, new object[] { 5, 1, "onoff" }, new object[] { 7, 4, "onoff" }, new object[] { 8, 4, "onoff" } } }
				}
			}, new int[] { 39, 40, 39, 39, 39, 39, 38, 37, 40, 39, 40, 40, 39, 40 }),
			// 7: runes around a wooden patch
			new LevelData(new object[]
			{
				"bbbb   ",
				"bbbbbBb",
				"Bbbb bb",
				"bbbb bb",
				"  bffbb",
				"  bFfeb",
				"  bbbbb",
				new int[] { 0, 0 }
			}, new int[] { 40, 38, 39, 40, 39, 39, 39, 40, 37, 40, 37, 40, 39 }),
			// 8: split; a small block presses the round button
			new LevelData(new object[]
			{
				"bbbb  bbbb",
				"bbbb  b  b",
				"bbdb  bsbb",
				"bbbb  b  b",
				"      bbbb",
				"       rr ",
				"      bbbb",
				"      bbeb",
				"      bbbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch22", new int[] { 6, 0, 9, 4 } },
					{ "swatch72", new object[][] { new object[] { 7, 5, "onoff" }, new object[] { 8, 5, "onoff" } } }
				}
			}, new int[] { 40, 39, 39, 40, 37, 38, 39, 40, 40, 39, 37, 40, 40, 39, 39, 37, 40, 39, 40 }),
			// 9: a plain loop
			new LevelData(new object[]
			{
				"bbbbbbbb",
				"bbbbbbbb",
				"  bb  bb",
				"  bb  bb",
				"  bbbbbb",
				"  bbbeb ",
				"  bbbbb ",
				new int[] { 0, 0 }
			}, new int[] { 39, 40, 39, 40, 37, 40, 39, 40, 39 }),
			// 10: do not stand on the square button
			new LevelData(new object[]
			{
				"bbbb      ",
				"bbbbLLbbbb",
				"bbhb  bbbb",
				"bbbb  bbeb",
				"       bbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch22", new object[][] { new object[] { 4, 1, "off" }, new object[] { 5, 1, "off" } } }
				}
			}, new int[] { 39, 40, 39, 40, 37, 38, 39, 39, 39, 40, 40, 39 }),
			// 11: a wooden hall with two runes
			new LevelData(new object[]
			{
				"bbbbb     ",
				"bbfffffbb ",
				"bbfBfFfbb ",
				"bbfffffbb ",
				"       beb",
				"       bbb",
				new int[] { 0, 0 }
			}, new int[] { 39, 40, 37, 40, 39, 39, 39, 39, 39, 39, 39, 39, 40 }),
			// 12: bridge, then a split over a wooden path
			new LevelData(new object[]
			{
				"bbbb  bbb ",
				"bsbbllbbb ",
				"bbbb  bbd ",
				"          ",
				"  bffffffb",
				"         b",
				"      bbbb",
				"      bbeb",
				"      bbbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch11", new object[][] { new object[] { 4, 1, "onoff" }, new object[] { 5, 1, "onoff" } } },
					{ "swatch82", new int[] { 2, 4, 9, 5 } }
				}
			}, new int[] { 39, 40, 39, 39, 39, 39, 40, 37, 38, 39, 39, 40, 39, 39, 39, 39, 39, 39, 39, 40, 40, 37, 38, 37, 40, 39 }),
			// 13: every kind: bridge, split, wood and runes
			new LevelData(new object[]
			{
				"bbbb  bbB ",
				"bsbbrrbbb ",
				"bbbb  bdb ",
				"       f  ",
				"  bbbbbfbb",
				"  bFbb bbb",
				"  bbbbbbeb",
				"       bbb",
				new int[] { 0, 0 },
				new Hash
				{
					{ "swatch11", new object[][] { new object[] { 4, 1, "onoff" }, new object[] { 5, 1, "onoff" } } },
					{ "swatch72", new int[] { 7, 4, 2, 4 } }
				}
			}, new int[] { 39, 40, 39, 39, 39, 39, 38, 40, 40, 37, 38, 39, 40, 40, 40, 32, 40, 39, 40, 39, 39, 39, 39 })
		}
	};

	private static bool isLevelExists(int stage, int marker)
	{
		return stage >= 0 && stage < STAGES_COUNT && marker >= 0 && marker < MARKERS_COUNT;
	}

	/// <summary>
	/// A new Array of the board's parts each call; null for a level that doesn't exist.
	/// </summary>
	public static Array getLevelMarkerDescription(int stage, int marker)
	{
		if (!isLevelExists(stage, marker))
			return null;
		return new Array(levels[stage][marker].description);
	}

	/// <summary>
	/// The walkthrough as a new Array of move codes; null for a level that doesn't exist.
	/// </summary>
	public static Array getCompleteSequence(int stage, int marker)
	{
		if (!isLevelExists(stage, marker))
			return null;
		return new Array(levels[stage][marker].walkthrough);
	}

	/// <summary>
	/// Read from the board itself: true when a row holds a rune on rock (B) or on wood (F).
	/// </summary>
	public static bool getIsLevelContainsRune(int stage, int marker)
	{
		if (!isLevelExists(stage, marker))
			return false;

		foreach (object item in levels[stage][marker].description)
		{
			var row = item as string;
			if (row != null && (row.IndexOf('B') >= 0 || row.IndexOf('F') >= 0))
				return true;
		}
		return false;
	}
}
