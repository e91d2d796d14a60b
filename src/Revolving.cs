/*
 * Spins the object around Axis while its renderer is visible to any camera. Awake can randomize
 * the axis and the speed. Update rotates in local space by Velocity degrees per second. The
 * renderer reference follows LOD changes through the OnRendererNulled and OnRendererChanged
 * messages, and OnSwitched stops Update.
 */
using UnityEngine;

public class Revolving : SingleLODListener {

	public bool RandomVelocity = true;
    public float Velocity;
    public float MinVelocity;
    public float MaxVelocity;

    public bool RandomAxis = true;
    public Vector3 Axis;

	private Renderer _renderer;

    protected override void Awake()
    {
        base.Awake();
        if (RandomAxis)
        {
            Axis = Random.onUnitSphere;
        }
        if (RandomVelocity)
        {
            // Float Random.Range includes both ends, so Velocity lies between MinVelocity and
            // MaxVelocity inclusive.
            Velocity = Random.Range(MinVelocity, MaxVelocity);
        }

		// This is replaced as soon as the LOD system sends OnRendererChanged.
		_renderer = this.GetComponent<Renderer>();
    }

    protected virtual void Update()
    {
		if (null != _renderer && _renderer.isVisible)
        {
            Rotate();
        }
    }

    protected void Rotate()
    {
		transform.Rotate(Axis, Velocity * Time.deltaTime, Space.Self);
    }

	protected override void OnSwitched(bool value)
	{
		this.enabled = value;
	}

	private void OnRendererNulled()
	{
		this._renderer = null;
	}

	private void OnRendererChanged(Renderer[] newRenderers)
	{
		this._renderer = newRenderers[0];
	}

}
