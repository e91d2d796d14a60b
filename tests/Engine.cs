using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine with a main camera at the origin and a log capture.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly List<string> Logs = new List<string>();
	protected readonly Camera MainCamera;

	protected EngineTest()
	{
		Host.Clear();
		LODListener.ViewDistance = 1f;
		Application.logMessageReceived += this.OnLog;
		var cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		this.MainCamera = cam.AddComponent<Camera>();
	}

	private void OnLog(string condition, string stackTrace, LogType type)
	{
		this.Logs.Add(condition);
	}

	/// <summary>
	/// Runs frames of a tenth of a second for the given time.
	/// </summary>
	protected static void Run(float seconds)
	{
		for (float t = 0; t < seconds - 0.001f; t += 0.1f)
		{
			Host.Frame(0.1f);
		}
	}

	/// <summary>
	/// An inactive object, so inspector fields can be set before Awake, as a loaded scene does.
	/// </summary>
	protected static GameObject Inactive(string name, GameObject parent = null)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		return go;
	}

	protected static Renderer AddRenderer(string name, GameObject parent)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		var renderer = go.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material(Shader.Find("Standard"));
		return renderer;
	}

	/// <summary>
	/// Turns the tree into an asset, as a prefab edited in the editor, where Reset runs without Awake.
	/// </summary>
	protected static GameObject Prefab(GameObject root)
	{
		Resources.Add(root.name, root);
		return root;
	}

	/// <summary>
	/// Calls Reset as the editor does when the component is added.
	/// </summary>
	protected static void EditorReset(MonoBehaviour component)
	{
		component.GetType().GetMethod("Reset", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(component, null);
	}

	public virtual void Dispose()
	{
		Application.logMessageReceived -= this.OnLog;
		Host.Clear();
	}
}
