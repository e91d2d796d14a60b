/*
 * On Start, applies a Planet's color, specular color and shininess to its renderer's material. A
 * foreground planet points its atmosphere at the object tagged "Sun". A planet rendered in the
 * background instead moves its light-direction child to the planet's lightDirection.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class PlanetScript : ModelScript {
	
	public Renderer Renderer;
	public PlanetAtmosphere2 Athmospere;
	public bool RenderInBackground;
	
	private void Start()
	{
		Planet planet = this.SpaceObject as Planet;

		if (planet == null)
		{
			Debug.LogError("PlanetScript have to be attached to Planet");
			return;
		}
		
		// Accessing Renderer.material creates a per-renderer copy, so other objects sharing the
		// asset keep their colors.
		this.Renderer.material.SetColor("_Color", planet.Color);
		this.Renderer.material.SetColor("_SpecColor", planet.SpecularColor);
		this.Renderer.material.SetFloat("_Shininess", planet.Shininess);

		if (!RenderInBackground)
		{
			if (this.Athmospere != null)
			{
				// If no object carries the "Sun" tag, the atmosphere's SunPosition is left
				// unchanged.
				GameObject goSunObj = GameObject.FindGameObjectWithTag("Sun");
				if (goSunObj!= null)
				{
					this.Athmospere.SunPosition = goSunObj.transform;
				}
			}
		}
		else
		{
			SetLightDirectionPos(planet);
		}
	}
	
	private void SetLightDirectionPos(Planet planet)
	{
		if (planet != null)
		{
			// Searches under the planet's root for the child named Planet.LIGHTDIRNAME; nothing
			// moves if it is absent.
			Transform lightDirectionTransform = HelperUtil.FindTransformInChildren(planet.Root.gameObject.transform, Planet.LIGHTDIRNAME);
			if(null != lightDirectionTransform)
			{
				lightDirectionTransform.localPosition = planet.lightDirection;
			}
		}
	}

	/// <summary>
	/// Fills the references from the first MeshRenderer and PlanetAtmosphere2 found in children.
	/// </summary>
	void Reset()
	{
		this.Renderer = this.GetComponentInChildren<MeshRenderer>();
		this.Athmospere = this.GetComponentInChildren<PlanetAtmosphere2>();
	}
}
