/// <summary>
/// Body that can be hidden if the object is farther than the provided distance
/// </summary>
using System;
using System.Collections.Generic;
using UnityEngine;
public class MultiBody : MultiLODListener
{
    /// <summary>
    /// One group per LOD level; Level i shows every renderer in Renderers[i].Elements.
    /// </summary>
    public RendererArray[] Renderers;

    /// <summary>
    /// Elements array of the group currently shown, or null.
    /// </summary>
    protected Renderer[] activeRenderers;

    public Renderer[] ActiveRenderers
    {
        get
        {
            return this.activeRenderers;
        }
    }

    /// <summary>
    /// Hides every listed renderer before LOD setup, so nothing shows until a level is chosen; null
    /// entries are logged and skipped.
    /// </summary>
    protected override void Awake()
    {
        foreach (RendererArray r in this.Renderers)
        {
            foreach (Renderer rend in r.Elements)
            {
                if (rend == null)
                {
                    Debug.LogError("Renderer is null on GO " + this.gameObject + " - " + this);
                    continue;
                }
                rend.enabled = false;
            }
        }
        base.Awake();
    }

    /// <summary>
    /// Re-runs OnLevelChanged for the current Level, which re-enables its group and sends the
    /// messages again.
    /// </summary>
    public void ReloadSkin()
    {
        this.OnLevelChanged();
    }

    /// <summary>
    /// Hides the previous group and sends OnRendererNulled before showing the new one. With three
    /// groups and a distance beyond every limit, Level is 3 and nothing is shown.
    /// </summary>
    protected override void OnLevelChanged()
    {
        if (this.activeRenderers != null)
        {
            foreach (Renderer rend in this.activeRenderers)
            {
                if (rend != null)
                    rend.enabled = false;
            }
            this.activeRenderers = null;

            this.SendMessage("OnRendererNulled", SendMessageOptions.DontRequireReceiver);
        }

        if (this.Level < this.Renderers.Length)
        {
            this.activeRenderers = this.Renderers[this.Level].Elements;
            foreach (Renderer rend in this.activeRenderers)
            {
                if (rend != null)
                    rend.enabled = true;
            }
            // Sends the whole group; receivers that read index 0 get the group's first renderer.
            this.SendMessage("OnRendererChanged", this.activeRenderers, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Mirrors Body.Reset with one group per "_lod" child; if none are found, one slot is kept and
    /// LevelLimits becomes a single entry of 1000.
    /// </summary>
    protected override void Reset()
    {
        this.Renderers = FindLODs();
        if (this.Renderers.Length == 0)
        {
            this.Renderers = new RendererArray[1];
        }
        this.LevelLimits = new float[this.Renderers.Length];
        for (int i = 0; i < this.LevelLimits.Length; i++)
        {
            this.LevelLimits[i] = 1000.0f * (i + 1);

        }
    }

    /// <summary>
    /// Groups every renderer under each direct child whose lowercased name contains "_lod", in
    /// child order.
    /// </summary>
    protected RendererArray[] FindLODs()
    {
        List<RendererArray> ret = new List<RendererArray>();
        for (int i = 0; i < this.transform.childCount; i++)
        {
            GameObject child = this.transform.GetChild(i).gameObject;
            if (child.name.ToLower().Contains("_lod"))
            {
                Renderer[] renderers = child.GetComponentsInChildren<Renderer>();
                ret.Add(new RendererArray(renderers));
            }
        }
        return ret.ToArray();
    }
}

/// <summary>
/// Wraps one renderer array so that an array of groups can be serialized and edited in the Unity
/// inspector.
/// </summary>
[System.Serializable]
public class RendererArray
{
    public Renderer[] Elements;

    public RendererArray(Renderer[] elements)
    {
        this.Elements = elements;
    }
}
