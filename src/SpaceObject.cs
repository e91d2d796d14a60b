using UnityEngine;

/// <summary>
/// An object in space; its model's scripts reach it through ModelScript.SpaceObject.
/// </summary>
public class SpaceObject
{
	public uint ObjectID;
	public bool IsMe;
	public bool Dead;
	public float Scale = 1.0f;
	public Faction Faction;
	public string PrefabName = string.Empty;
	public Transform Root;

	private MovementController movementController;

	public MovementController MovementController
	{
		get { return this.movementController; }
		set { this.movementController = value; }
	}

	public MovementController MovementControllerNoChecks
	{
		get { return this.movementController; }
	}

	/// <summary>
	/// Attaches the model and hands this object to every ModelScript under its root.
	/// </summary>
	public void SetModel(GameObject model)
	{
		this.Root = model.transform;
		foreach (ModelScript script in model.GetComponentsInChildren<ModelScript>())
		{
			script.SpaceObject = this;
		}
	}
}
