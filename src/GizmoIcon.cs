/*
 * Draws the named icon at this object's position in the editor's Scene view.
 */
using UnityEngine;
public class GizmoIcon : MonoBehaviour {
	public string Name;
	void OnDrawGizmos()
	{
		Gizmos.matrix = Matrix4x4.identity;
        Gizmos.DrawIcon(transform.position, Name);

	}
}
