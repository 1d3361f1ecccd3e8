/*
 * Defines the level map skins as a static table of three entries, each naming a background image
 * resource and a list of parallax items. Each item gives an image resource path, a position, an
 * anchor side, two flags and a pixel size. The static table is built once, when the class is first
 * used.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class LevelMapParalaxItem
{
	/// <summary>
	/// A resource path, such as levels-map/Paralax_top in the table below.
	/// </summary>
	public string image;
	/// <summary>
	/// Every entry in the table uses values from 0 to 1 here, paired with an anchor side, such as
	/// (0, 0.5) with LEFT.
	/// </summary>
	public Vector2 localPosition;
	public LevelsMap.ImageCenter centerPosition;
	public bool isNeedMull;
	public bool isRawImage;
	public Vector2 imageSize;
	public LevelMapParalaxItem ( string image, Vector2 localPosition, LevelsMap.ImageCenter centerPosition, bool isNeedMull, bool isRawImage, Vector2 imageSize  ){
		this.image = image;
		this.localPosition = localPosition;
		this.centerPosition = centerPosition;
		this.isNeedMull = isNeedMull;
		this.isRawImage = isRawImage;
		this.imageSize = imageSize;
	}
	
}

[Serializable]
public class LevelMapSkin
{
	/// <summary>
	/// Stores the values as given; the table passes LevelMapParalaxItem arrays for paralaxItems.
	/// </summary>
	public LevelMapSkin ( string backGroundImage, bool paralaxNeed, bool paralaxForegroud, float paralaxMul, UnityScript.Lang.Array paralaxItems  ){
		this.backGroundImage = backGroundImage;
		this.paralaxNeed = paralaxNeed;
		this.paralaxForegroud = paralaxForegroud;
		this.paralaxMul = paralaxMul;
		this.paralaxItems = paralaxItems;
	}
	
	public string backGroundImage;
	public bool paralaxNeed;
	public bool paralaxForegroud;
	public float paralaxMul;
	public UnityScript.Lang.Array paralaxItems;
	/// <summary>
	/// The first two skins use ConstantContainer.parallaxMul; the third passes 0.9 and false for
	/// paralaxForegroud, and its single item sets isRawImage with isNeedMull false. Level2 uses
	/// stage_02_c1 twice, at two positions with two sizes.
	/// </summary>
	[NonSerialized]
	public static UnityScript.Lang.Array skins = new LevelMapSkin[] { 
		new LevelMapSkin( "levels-map/Level1"
			, true, true , ConstantContainer.parallaxMul
			, new LevelMapParalaxItem[] {
			new LevelMapParalaxItem(
				"levels-map/Paralax_top"
				,new Vector2( .5f, 1f), LevelsMap.ImageCenter.TOP
			    , true, false, new Vector2(2048, 1485))
			,new LevelMapParalaxItem(
				"levels-map/Paralax_left"
				, new Vector2( 0, .5f), LevelsMap.ImageCenter.LEFT
				, true, false, new Vector2(255, 1128))
			,new LevelMapParalaxItem(
				"levels-map/Paralax_right"
				, new Vector2( 1, .7f), LevelsMap.ImageCenter.RIGHT
				, true, false, new Vector2(255, 1128))
		})
		,new LevelMapSkin("levels-map/Level2"
			, true, true, ConstantContainer.parallaxMul
			, new LevelMapParalaxItem[] {
			new LevelMapParalaxItem(
				"levels-map/stage_02_tl"
				, new Vector2( .25f, 1f), LevelsMap.ImageCenter.TOP
   			    , true, false, new Vector2(1024, 293)),
   			new LevelMapParalaxItem(
   				"levels-map/stage_02_c1"
				, new Vector2(1, .2f), LevelsMap.ImageCenter.RIGHT
				, true, false, new Vector2(917, 665)),
			new LevelMapParalaxItem(
				"levels-map/stage_02_c1"
				, new Vector2(1, .9f), LevelsMap.ImageCenter.RIGHT
				, true, false, new Vector2(611, 443)),
			new LevelMapParalaxItem(
				"levels-map/stage_02_c2"
				, new Vector2(0, .7f), LevelsMap.ImageCenter.LEFT
				, true, false, new Vector2(522, 368)),
			new LevelMapParalaxItem(
				"levels-map/stage_02_c3"
				, new Vector2(0, .3f), LevelsMap.ImageCenter.LEFT
				, true, false,  new Vector2(522, 482))
		}),
		new LevelMapSkin("levels-map/Level3"
			, true, false, .9f
			, new LevelMapParalaxItem[] {
				new LevelMapParalaxItem(
					"levels-map/Level3_parralax"
					, new Vector2(.5f, .5f), LevelsMap.ImageCenter.CENTER
			    , false, true, new Vector2(2048, 4096))
		})
	};
	public virtual void Main (  ){
		
	}
}
