/*
 * Unity component holding the sun transform for a planet atmosphere.
 */
using UnityEngine;

public class PlanetAtmosphere2 : MonoBehaviour
{
	public Transform SunPosition;
}
