/*
 * Planet rendering values: colours, shininess and light direction, with a name constant.
 */
using UnityEngine;

public class Planet : SpaceObject
{
	public const string LIGHTDIRNAME = "LightDirection";

	public Color Color;
	public Color SpecularColor;
	public float Shininess;
	public Vector3 lightDirection;
}
