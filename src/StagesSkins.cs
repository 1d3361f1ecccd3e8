/*
 * StagesSkins keeps a fixed table of three Skin records, one per stage, built once in a static
 * field and shared by every caller. Each record bundles resource paths, light colours and
 * intensities, sound names and two flags for its stage. getSkin is the only way in: it takes a
 * zero-based stage index and hands back the matching record from the table.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityScript.Lang;
using Object = System.Object;

/// <summary>
/// Some entries pass null arrays or null elements. The cave and desert records pass null where the
/// sky record lists two lightmap paths. The desert column list ends in two nulls, and the sky one
/// has a null in the middle. Code reading these fields must allow for null.
/// </summary>
[Serializable]
public class StagesSkins {
	/// <summary>
	/// Index 0 is cave, 1 is desert, 2 is sky; getSkin takes this zero-based index.
	/// </summary>
	[NonSerialized] private static UnityScript.Lang.Array skins = new UnityScript.Lang.Array(new[]{ 
new Skin("cave", new Skin.RockSkin(new UnityScript.Lang.Array(new[]{"Stage1/stoune_1", "Stage1/stoune_3", "Stage1/stoune_4"}), new UnityScript.Lang.Array(new[]{"Stage1/stolb_1", "Stage1/stolb_2", "Stage1/stolb_3"}), null), "Stage1/01softButton", "Stage1/01udegroundFullPressButton", "Stage1/01Devider", "start", "Models/Materials/final", "@bridge_prefab", "Models/Materials/texture_stolb", new Skin.LightSkin(new Color(0.353f, 0.839f, 1), 3.86f), new Skin.LightSkin(new Color(0.353f, 0.839f, 1), 0.48f), null, null, "Stage1/BoxPulseController", "Button press round", "Split", "Bridge fail", "PortalHole", null, new string[]{"Ghost/Stage1/game_stolb", "Ghost/Stage1/game_cube_1", "Ghost/Stage1/game_cube_2"}, "Rune/Stage1", false, false)
, new Skin("desert", new Skin.RockSkin(new UnityScript.Lang.Array(new[]{"Stage2/st3_stoune_01", "Stage2/st3_stoune_02", "Stage2/st3_stoune_03", "Stage2/st3_stoune_04", "Stage2/st3_stoune_05", "Stage2/st3_stoune_06", "Stage2/st3_stoune_07"}), new UnityScript.Lang.Array(new[]{"Stage2/colonna_egypt", "Stage2/colonna_egypt", "Stage2/colonna_egypt_crash", null, null}), null), "Stage2/button_sensitive", "Stage2/button_hard", "Stage2/button_double", "start", "Stage2/Materials/final", "Stage2/@bridge_b", "Stage2/Materials/texture_stolb2lvl_material", new Skin.LightSkin(new Color(1, 1, 1), 2.4f), new Skin.LightSkin(new Color(1, 1, 1), 0.48f), "Stage2/Skybox/DesertSkybox", new Skin.BaseSkin("Stage2/desert", Color.red, new Vector3(1, 1, 1), new Vector3(-615.24f, -993.95f, 4.05f)), "Stage2/BoxPulseController", "Button press round2", "Split", "Stage2/Bridge fail", "PortalHole2", null, new string[]{"Ghost/Stage2/game_stolb", "Ghost/Stage2/game_cube_1", "Ghost/Stage2/game_cube_2"}, "Rune/Stage2", true, false)
, new Skin("sky", new Skin.RockSkin(new UnityScript.Lang.Array(new[]{"Stage3/tile_1", "Stage3/tile_2", "Stage3/tile_3", "Stage3/tile_4"}), new UnityScript.Lang.Array(new[]{"Stage3/island_1", null, "Stage3/island_1"}), null), "Stage3/button_sensitive", "Stage3/button_hard", "Stage3/button_double", "start", "Stage3/Materials/final_material", "Stage3/@bridge_b", "Stage3/Materials/texture_stolb_material", new Skin.LightSkin(new Color(1, 1, 1), 2), new Skin.LightSkin(new Color(1, 1, 1), 0.48f), "Stage2/Skybox/DesertSkybox", new Skin.BaseSkin("Stage3/GameObject", Color.red, new Vector3(1, 1, 1), new Vector3(0, 0, 0)), "Stage2/BoxPulseController", "Button press round3", "Split", "Stage3/Bridge fail", "PortalHole3", new string[]{"LightMaps/Stage3_Lightmaps/LightmapFar-0", "LightMaps/Stage3_Lightmaps/LightmapFar-1"}, new string[]{"Ghost/Stage3/game_stolb", "Ghost/Stage3/game_cube_1", "Ghost/Stage3/game_cube_2"}, "Rune/Stage3", true, true)});
	/// <summary>
	/// The class holds no instance state, so this constructor does nothing and creating an instance
	/// is never needed to reach the table.
	/// </summary>
	public StagesSkins (){
	}
	/// <summary>
	/// An index outside 0 to 2 is not checked here and fails on the array access.
	/// </summary>
	public static Skin getSkin(int level){
		// The lookup is wrapped in a delegate that is invoked at once, which gives the same result
		// as indexing directly. For example, getSkin(2) returns the sky record.
		return new Func<Skin>(delegate 
		 {
			// Array elements come back as object, so the entry is coerced to Skin before the cast.
			return (Skin) RuntimeServices.Coerce(StagesSkins.skins[level], typeof(Skin));
		   }).Invoke();
	}
}
