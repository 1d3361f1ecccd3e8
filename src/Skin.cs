/*
 * Holds one visual theme as a fixed set of values: resource names and paths for buttons, bridge
 * and wood elements, effects, skybox, light maps and runes, plus nested rock, light and base
 * settings and two flags for column rotation and scaling. Everything is set once in the
 * constructor and read back through getters. With no setters, a different theme needs a new Skin.
 * The nested classes group rock resources, a light color with its intensity, and a base mesh with
 * its color, scale and position.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityScript.Lang;
using Object = System.Object;

[Serializable]
public class Skin {
	private string name ;
	private Skin.RockSkin rockSkin ;
	private string partButtonSkin ;
	private string fullButtonSkin ;
	private string buttonDeviderSkin ;
	private string bridgeElementSkin ;
	private string bridgeElementMaterial ;
	private string woodElementSkin ;
	private string gameStolbTexture ;
	private Skin.LightSkin lightFollowColor ;
	private Skin.LightSkin lightColor ;
	private string skybox ;
	private Skin.BaseSkin baseSkin ;
	private string boxPulseAnimatorPath ;
	private string boxRoundButtonEffect ;
	private string boxDoubleRoundButtonEffect ;
	private string boxFailedEffect ;
	private string portalBlock ;
	/// <summary>
	/// getLightMaps returns this same array reference, so a caller that changes its elements
	/// changes this skin too.
	/// </summary>
	private string[] lightMaps ;
	/// <summary>
	/// Also handed out by reference through getGhostEffectBlcks.
	/// </summary>
	private string[] ghostEffectBlcks ;
	private string runePrefabPrefix ;
	/// <summary>
	/// Read by other code through getRotateColumns and getScaleColumns; this class does not act on
	/// either flag itself.
	/// </summary>
	private bool rotateColumns ;
	private bool scaleColumns ;
	/// <summary>
	/// Stores every argument in the given order with no checks. A null string or array is kept as
	/// it is and only shows up when a getter's result is used.
	/// </summary>
	public Skin (string name, Skin.RockSkin rockSkin, string partButtonSkin, string fullButtonSkin, string buttonDeviderSkin, string bridgeElementSkin, string bridgeElementMaterial, string woodElementSkin, string gameStolbTexture, Skin.LightSkin lightFollowColor, Skin.LightSkin lightColor, string skybox, Skin.BaseSkin baseSkin, string boxPulseAnimatorPath, string boxRoundButtonEffect, string boxDoubleRoundButtonEffect, string boxFailedEffect, string portalBlock, string[] lightMaps, string[] ghostEffectBlcks, string runePrefabPrefix, bool rotateColumns, bool scaleColumns){
		this.name = name;
		this.rockSkin = rockSkin;
		this.partButtonSkin = partButtonSkin;
		this.fullButtonSkin = fullButtonSkin;
		this.buttonDeviderSkin = buttonDeviderSkin;
		this.bridgeElementSkin = bridgeElementSkin;
		this.bridgeElementMaterial = bridgeElementMaterial;
		this.woodElementSkin = woodElementSkin;
		this.gameStolbTexture = gameStolbTexture;
		this.lightFollowColor = lightFollowColor;
		this.lightColor = lightColor;
		this.skybox = skybox;
		this.baseSkin = baseSkin;
		this.boxPulseAnimatorPath = boxPulseAnimatorPath;
		this.boxRoundButtonEffect = boxRoundButtonEffect;
		this.boxDoubleRoundButtonEffect = boxDoubleRoundButtonEffect;
		this.boxFailedEffect = boxFailedEffect;
		this.portalBlock = portalBlock;
		this.lightMaps = lightMaps;
		this.ghostEffectBlcks = ghostEffectBlcks;
		this.runePrefabPrefix = runePrefabPrefix;
		this.rotateColumns = rotateColumns;
		this.scaleColumns = scaleColumns;
	}

	public virtual string getName (){
		return this.name;
	}
	public virtual Skin.RockSkin getRockSkin (){
		return this.rockSkin;
	}
	public virtual string getPartButtonSkin (){
		return this.partButtonSkin;
	}
	public virtual string getFullButtonSkin (){
		return this.fullButtonSkin;
	}
	public virtual string getButtonDeviderSkin (){
		return this.buttonDeviderSkin;
	}
	public virtual string getBridgeElementSkin (){
		return this.bridgeElementSkin;
	}
	public virtual string getBridgeElementMaterial (){
		return this.bridgeElementMaterial;
	}
	public virtual string getWoodElementSkin (){
		return this.woodElementSkin;
	}
	public virtual string getGameStolbTexture (){
		return this.gameStolbTexture;
	}
	public virtual Skin.LightSkin getLightFollowColor (){
		return this.lightFollowColor;
	}
	public virtual Skin.LightSkin getLightColor (){
		return this.lightColor;
	}
	public virtual string getSkyBox (){
		return this.skybox;
	}
	public virtual Skin.BaseSkin getBaseSkin (){
		return this.baseSkin;
	}
	public virtual string getPulseAnimatorPath (){
		return this.boxPulseAnimatorPath;
	}
	public virtual string getBoxRoundButtonEffect (){
		return this.boxRoundButtonEffect;
	}
	public virtual string getBoxDoubleRoundButtonEffect (){
		return this.boxDoubleRoundButtonEffect;
	}
	public virtual string getBoxFailedEffect (){
		return this.boxFailedEffect;
	}
	public virtual string getPortalBlock (){
		return this.portalBlock;
	}
	/// <summary>
	/// Not a copy: the caller receives the stored array itself.
	/// </summary>
	public virtual string[] getLightMaps (){
		return this.lightMaps;
	}
	public virtual string[] getGhostEffectBlcks (){
		return this.ghostEffectBlcks;
	}
	public virtual string getRunePrefabPrefix (){
		return this.runePrefabPrefix;
	}
	public virtual bool getRotateColumns (){
		return this.rotateColumns;
	}
	public virtual bool getScaleColumns (){
		return this.scaleColumns;
	}
	[Serializable]
	public class RockSkin {
		private string columnMaterial ;
		private string[] stoneRecources ;
		private string[] columnsResources ;
		public RockSkin (UnityScript.Lang.Array stoneRecources, UnityScript.Lang.Array columnsResources, string columnMaterial){
			// ToBuiltin(typeof(string)) produces a string array, and Coerce casts it so that it
			// can be stored in the typed field.
			this.stoneRecources = (string[])RuntimeServices.Coerce(stoneRecources.ToBuiltin(typeof(string)), typeof(string[]));
			this.columnsResources = (string[])RuntimeServices.Coerce(columnsResources.ToBuiltin(typeof(string)), typeof(string[]));
			this.columnMaterial = columnMaterial;
		}

		/// <summary>
		/// Builds a new Array object on every call, so two calls do not return the same wrapper.
		/// </summary>
		public virtual UnityScript.Lang.Array getStoneResources (){
			return new UnityScript.Lang.Array(this.stoneRecources);
		}
		public virtual UnityScript.Lang.Array getColumnsResources (){
			return new UnityScript.Lang.Array(this.columnsResources);
		}
		/// <summary>
		/// Returns the column material, which is the constructor's third argument. This class keeps
		/// no separate stone material.
		/// </summary>
		public virtual string getStoneMaterial (){
			return this.columnMaterial;
		}
	}

	[Serializable]
	public class LightSkin {
		private Color color ;
		private float intensity ;
		public LightSkin (Color color, float intensity){
			this.color = color;
			this.intensity = intensity;
		}

		public virtual Color getColor (){
			return this.color;
		}
		public virtual float getIntensity (){
			return this.intensity;
		}
	}

	[Serializable]
	public class BaseSkin {
		private string mesh ;
		private Color color ;
		private Vector3 scale ;
		private Vector3 pos ;
		public BaseSkin (string mesh, Color color, Vector3 scale, Vector3 pos){
			this.mesh = mesh;
			this.color = color;
			this.scale = scale;
			this.pos = pos;
		}

		public virtual string getMesh (){
			return this.mesh;
		}
		public virtual Color getColor (){
			return this.color;
		}
		public virtual Vector3 getScale (){
			return this.scale;
		}
		public virtual Vector3 getPos (){
			return this.pos;
		}
	}
}
