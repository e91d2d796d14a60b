/*
 * Serializable data for ship visuals. ShipAnim describes a clip with its type, a reverse flag and
 * an optional sound with volume, and ShipAnims lists these on a component. ShipSkinMaterials
 * groups renderer-to-material-name mappings under a key, and ShipSkinDefault pairs a material
 * array with a list of renderers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public enum ShipAnimType
{
	None,
	Opening,
	Closing,
	Loop
}

[Serializable]
public class ShipAnim
{
	public ShipAnimType AnimType = ShipAnimType.None;
	public AnimationClip AnimClip;
	public bool ReverseAnim;
	
	public AudioClip AnimSound;
	public float AnimSoundVolume = 1f;
}

[Serializable]
public class ShipAnims : MonoBehaviour
{
	public List<ShipAnim> Animations;
}


[Serializable]
public class ShipSkinMaterials
{
	public string key = string.Empty;
	public List<ShipSkinRendererMapping> materials;
	public ShipSkinMaterials(string key)
	{
		this.key = key;
	}
}

	[Serializable]
	public class ShipSkinRendererMapping
	{
		public string[] materialNames;
		public List<Renderer> renderers = new List<Renderer>();
	}

[Serializable]
public class ShipSkinDefault
{
public Material[] materials;
public List<Renderer> renderers = new List<Renderer>();
}
