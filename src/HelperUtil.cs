using UnityEngine;

public static class HelperUtil
{
	/// <summary>
	/// Depth-first search below parent for a transform with the given name; null when none.
	/// </summary>
	public static Transform FindTransformInChildren(Transform parent, string name)
	{
		foreach (Transform child in parent)
		{
			if (child.name == name)
			{
				return child;
			}

			Transform found = FindTransformInChildren(child, name);
			if (found != null)
			{
				return found;
			}
		}

		return null;
	}
}
