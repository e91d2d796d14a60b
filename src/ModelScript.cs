/*
 * Base for model components. It holds the injected SpaceObject, calls OnSpaceObjectInjected on
 * every assignment, and offers empty virtual lifecycle hooks.
 */
using UnityEngine;
public class ModelScript : MonoBehaviour
{
	private SpaceObject _spaceObject;

	public SpaceObject SpaceObject
	{
		get
		{
			return this._spaceObject;
		}
		// The hook runs on every set, including for null or an unchanged value.
		set
		{
			this._spaceObject = value;
			this.OnSpaceObjectInjected();
		}
	}

	protected virtual void OnSpaceObjectInjected() {}

	protected virtual void Awake()	{}

	protected virtual void OnDestroy() {}

	protected virtual void ModelSetOrSwitched() {}
}
