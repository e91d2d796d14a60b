/*
 * Unity component with a scan wave's radius, origin and colour.
 */
using UnityEngine;

public class ScannerEffect : MonoBehaviour
{
	public float radius;
	public Transform scannerPosition;
	public Color waveColor;
}
