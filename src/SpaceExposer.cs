using UnityEngine;

/// <summary>
/// Scene object that exposes shared space assets, such as the scan material.
/// </summary>
public class SpaceExposer : MonoBehaviour
{
	private static SpaceExposer instance;

	public Material scanMaterial;

	private void Awake()
	{
		instance = this;
	}

	public static SpaceExposer GetInstance()
	{
		return instance;
	}
}
