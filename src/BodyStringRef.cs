/*
 * Builds MultiBody's renderer groups from inspector paths before MultiBody.Awake runs. Each
 * rendererPath entry is looked up under this transform, and every renderer below it is disabled
 * and grouped as one level. A path that finds nothing logs an error and yields an empty level.
 */
using UnityEngine;

public class BodyStringRef : MultiBody
{
	public string[] rendererPath;

	protected override void Awake()
	{

		// Overwrites any inspector-set Renderers with one group per path, in path order.
		Renderers = new RendererArray[rendererPath.Length];

		for (int i = 0; i < rendererPath.Length; i++)
		{
		    Transform el = transform.FindChild(rendererPath[i]);
		    if (el == null)
		    {
		        Debug.LogError(name + " encountered NULL childTransform in BodyStringRef - Invalid RendererPath: " + rendererPath[i]);
		        Renderers[i] = new RendererArray(new Renderer[0]);
		        continue;
		    }

            GameObject child = el.gameObject;

			var renderers = child.GetComponentsInChildren<Renderer>();
	
			for (int k = 0; k < renderers.Length; k++)
			{
				renderers[k].enabled = false;
			}

			Renderers[i] = new RendererArray(renderers);
		}

		base.Awake();
	}
}
