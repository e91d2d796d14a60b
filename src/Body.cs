/*
 * Keeps one renderer per LOD level visible. Awake hides every slot in Renderers, along with the
 * child renderers under each slot. When the inherited Level changes, OnLevelChanged hides the
 * previously active renderer tree and shows the tree at Renderers[Level]. It then sends
 * OnRendererNulled and OnRendererChanged through SendMessage so that sibling components can track
 * the visible renderer. Reset fills the slots from children whose names contain "_lod".
 */
using UnityEngine;

/// <summary>
/// Body that can be hidden if the object is farther than the provided distance
/// </summary>
[AddComponentMenu("+LOD/Body")]
public class Body : MultiLODListener
{
	/// <summary>
	/// Slot i is shown when Level equals i; a null slot shows nothing.
	/// </summary>
	public Renderer[] Renderers;

	/// <summary>
	/// Renderer currently shown, or null when Level points past the slots or at an empty one.
	/// </summary>
	private Renderer activeRenderer;

	public Renderer ActiveRenderer
	{
		get
		{
			return activeRenderer;
		}
	}

	private void DisableRenderers()
	{
		if (Renderers == null)
		{
			return;
		}

		for (var i = 0; i < Renderers.Length; i++)
		{
			UpdateRenderersAndChildren(Renderers[i],false);
		}
	}

	/// <summary>
	/// GetComponentsInChildren includes the transform's own renderer, so the root renderer is set
	/// again inside the loop.
	/// </summary>
	private void UpdateRenderersAndChildren(Renderer render, bool isEnabled)
	{

		if (null == render)
		{
			return;
		}

		render.enabled = isEnabled;

		if (0 == render.transform.childCount)
		{
			return;
		}

		var childRenderers = render.transform.GetComponentsInChildren<Renderer>();
		if (null == childRenderers)
		{
			return;
		}

		for (var childRenderIndx = 0; childRenderIndx <= childRenderers.Length-1; childRenderIndx++)
		{
			childRenderers[childRenderIndx].GetComponent<Renderer>().enabled = isEnabled;
		}
	}


	/// <summary>
	/// Hiding happens before LOD setup, so nothing is visible until the first distance update
	/// chooses a level.
	/// </summary>
	protected override void Awake()
	{
		DisableRenderers();
		base.Awake();
	}

	/// <summary>
	/// Re-runs OnLevelChanged for the current Level, which hides and then re-enables the active
	/// tree and sends both messages again.
	/// </summary>
	public void ReloadSkin()
	{
		OnLevelChanged();
	}

	protected override void OnLevelChanged()
	{
		if (activeRenderer != null)
		{
			UpdateRenderersAndChildren(activeRenderer,false);
			activeRenderer = null;
			// DontRequireReceiver keeps this silent when no sibling component handles the message.
			SendMessage("OnRendererNulled", SendMessageOptions.DontRequireReceiver);
		}

		// A Level at or past Renderers.Length, or an empty slot, leaves nothing visible, which hides
		// the object beyond its last limit.
		if (Level < Renderers.Length && Renderers[Level] != null)
		{
			UpdateRenderersAndChildren(Renderers[Level],true);
			activeRenderer = Renderers[Level];
			activeRenderer.enabled = true;
			// Receivers get a one-element array, the same message shape that MultiBody sends.
			SendMessage("OnRendererChanged", new Renderer[] {activeRenderer}, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// If no "_lod" child is found, one empty slot is kept so that LevelLimits still gets one
	/// entry.
	/// </summary>
	protected override void Reset()
	{
		Log.DebugInfo("** Resetting: " + gameObject.name);
		this.Renderers = this.FindLODs();
		if (this.Renderers.Length == 0)
		{
			this.Renderers = new Renderer[1];

		}

		this.LevelLimits = new float[this.Renderers.Length];
		for (int i = 0; i < this.LevelLimits.Length; i++)
		{
			// Three slots give limits of 1000, 2000 and 3000. LODListener scales these by the
			// object's size before comparing.
			this.LevelLimits[i] = 1000.0f * (i + 1);

		}

	}

	/// <summary>
	/// For each direct child, in child order, takes the first renderer under it; a child named
	/// "Hull_LOD0" matches.
	/// </summary>
	private Renderer[] FindLODs()
	{
		var ret = new System.Collections.Generic.List<Renderer>();
		for (int i = 0; i < this.transform.childCount; i++)
		{
			GameObject child = this.transform.GetChild(i).gameObject;
			if (child.name.ToLower().Contains("_lod"))
			{
				var renderer = child.GetComponentInChildren<Renderer>();
				ret.Add(renderer);
			}
		}

		return ret.ToArray();
	}
}
