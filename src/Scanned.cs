/*
 * Plays a five-second scan effect on the LOD's active renderer and then tints it. BeginScan clones
 * the renderer's object under this one and gives the clone a scan material with any bump map
 * carried over. It also spawns a ScannerScript object sized from the collider. After scanningTime,
 * OnScanningCompleted destroys the clone and scanner, applies the stored color and fires Complete
 * once. Renderer changes arrive as messages, and disabling the component removes the effect
 * objects.
 */
using UnityEngine;

public class Scanned : SingleLODListener
{
	public delegate void ScanningCompletedCallback();

	/// <summary>
	/// Seconds between BeginScan and OnScanningCompleted.
	/// </summary>
	private const float scanningTime = 5.0f;

	/// <summary>
	/// Fired once at completion and then cleared, so it must be set again for each scan.
	/// </summary>
	public ScanningCompletedCallback Complete;

	private GameObject scannedClone;
	private ScannerScript scannerScript;

	private Renderer _renderer;
	
	/// <summary>
	/// Null until the first BeginScan. Once set, it is reapplied whenever the LOD renderer changes,
	/// so the tint survives level switches.
	/// </summary>
	private Color? scanColor;

	private bool isBeingScanned = false;

	public void BeginScan(ItemCountable resource, SpaceObject scanningObject, Color scanColor)
	{
		// Calls made during a running scan are ignored until OnScanningCompleted clears the flag.
		if (this.isBeingScanned)
		{
			return;
		}

		// Without an active renderer no visual effect is made, but the color and the completion
		// timer still apply.
		if (this._renderer != null)
		{
			this.scannedClone = Instantiate(_renderer.gameObject, _renderer.transform.position, _renderer.transform.rotation) as GameObject;
            if (null == this.scannedClone)
		    {
		        Debug.LogError("Scanned clone is NULL");
                return; 
		    }
			this.scannedClone.transform.parent = this.transform;
			this.scannedClone.transform.localScale = Vector3.one * 1.01f;

            SpaceExposer exposer = SpaceExposer.GetInstance();
            // All clone renderers share one new material, so when several children carry _BumpMap
            // the last one written wins.
            Material mat = new Material(exposer.scanMaterial);

			// When the original has children, every renderer in the clone, its root included, gets
			// the scan material.
			if (_renderer.transform.childCount > 0)
			{
				var childRenderers = scannedClone.transform.GetComponentsInChildren<Renderer>();
				for (int i = 0; i <= childRenderers.Length - 1; i++)
				{
					if (childRenderers[i].material.HasProperty("_BumpMap"))
					{
						mat.SetTexture("_BumpMap", childRenderers[i].material.GetTexture("_BumpMap"));	
					}
					childRenderers[i].material = mat;
				}
			}
			else
			{
				if (_renderer.material.HasProperty("_BumpMap"))
				{
					mat.SetTexture("_BumpMap", _renderer.material.GetTexture("_BumpMap"));	

				}
				this.scannedClone.GetComponent<Renderer>().material = mat;
			}

			this.scannerScript = new GameObject().AddComponent<ScannerScript>();
			this.scannerScript.ScannedObject = this.transform;
			this.scannerScript.ScanningObject = scanningObject;

		    // Largest collider axis. Bounds of 10x4x30 give 30, so the scanner distance is 60 and
		    // the effect radius is 30.
		    var maxValue = Mathf.Max(this.GetComponent<Collider>().bounds.size.x,
		                    this.GetComponent<Collider>().bounds.size.y);

		    maxValue = Mathf.Max(maxValue, this.GetComponent<Collider>().bounds.size.z);

            this.scannerScript.Distance = maxValue * 2f;

			this.AddScanningEffect(scannedClone, scanColor, maxValue);
			// Effects go on the clone root and on its direct children only, not on deeper
			// descendants.
			if (scannedClone.transform.childCount > 0)
			{
				for (int childIndx = 0; childIndx <= scannedClone.transform.childCount - 1; childIndx++)
				{
					this.AddScanningEffect(scannedClone.transform.GetChild(childIndx).gameObject, scanColor, maxValue);
				}
			}

		}

		if (resource != null && resource.Count > 0)
		{
			this.scanColor = scanColor;
		}
		else
		{
			// A scan without a resource, or with a count of 0, stores dark red instead of the
			// given color.
			this.scanColor = new Color(0.5f, 0f, 0f);
		}
		
		this.isBeingScanned = true;
		this.Invoke("OnScanningCompleted", Scanned.scanningTime);
	}

	private void AddScanningEffect(GameObject sClone, Color scanColor, float radius)
	{
		var effect = sClone.AddComponent<ScannerEffect>();
		effect.radius = radius;
		effect.scannerPosition = scannerScript.transform;
		effect.waveColor = scanColor;

	}

	/// <summary>
	/// Removes the clone and scanner when disabled; the scheduled completion is not cancelled here.
	/// </summary>
	void OnDisable()
	{
		if( null != this.scannedClone )
		{
			Destroy(this.scannedClone);
		}

		if( null != this.scannerScript )
		{
			Destroy(this.scannerScript.gameObject);
		}
	}

	private void OnScanningCompleted()
	{
		if (this.scannedClone != null)
		{
			Destroy (this.scannedClone);
		}

		if (this.scannerScript != null)
		{
			Destroy(this.scannerScript.gameObject);
		}

		this.SetScanColor();
		
		if (Complete != null)
		{
			Complete();
		}
		
		Complete = null;
		this.isBeingScanned = false;
	}

	private void OnRendererNulled()
	{
		this._renderer = null;
	}

	private void OnRendererChanged(Renderer[] newRenderers)
	{
		this._renderer = newRenderers[0];
		this.SetScanColor();
	}

	/// <summary>
	/// A childless renderer has only its own material tinted. Otherwise every renderer under it,
	/// itself included, gets its own material copy tinted.
	/// </summary>
	private void SetScanColor()
	{
		if (!scanColor.HasValue || null == this._renderer)
		{
			return;
		}
		
		if (_renderer.transform.childCount == 0)
		{
			this._renderer.material.color = this.scanColor.Value;
		}
		else
		{
			var childRender = this._renderer.transform.GetComponentsInChildren<Renderer>();
			if (childRender.Length == 0)
			{
				return;
			}
			
			for (int i = 0; i <= childRender.Length - 1; i++)
			{
				childRender[i].material.color = this.scanColor.Value;
			}
		}
	}

}
