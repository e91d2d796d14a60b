/*
 * Unity component linking a scanned transform, the scanning object and a distance.
 */
using UnityEngine;

public class ScannerScript : MonoBehaviour
{
	public Transform ScannedObject;
	public SpaceObject ScanningObject;
	public float Distance;
}
