/*
 * Builds one 2048×4096 texture from the pixels of textures[1] followed by those of textures[0].
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class TextureHandler : MonoBehaviour {
	public Texture2D[] textures ;
	public TextureHandler (){
	}
	public virtual Texture2D getPackTexture (){
		// SetPixels32 fills the texture from the bottom row upward, so textures[1] goes into the
		// lower rows. Two 2048×2048 sources give 4,194,304 pixels each, which together equal
		// 2048×4096 exactly.
		var newTexture = new Texture2D(2048, 4096) ;
		var color1 = textures[0].GetPixels32() ;
		var color2 = textures[1].GetPixels32() ;
		Debug.Log(color1);
		var mergedList = new System.Collections.Generic.List<UnityEngine.Color32>();
		mergedList.AddRange(color2);
		mergedList.AddRange(color1);
		var mergedArray = mergedList.ToArray();
		newTexture.SetPixels32(mergedArray);
		newTexture.Apply();
		return newTexture;
	}
}
