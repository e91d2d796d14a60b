/*
 * Drives hull wear shading on the object's materials. Awake collects the instanced materials that
 * expose _Damage or _RustColor and stores each rust material's starting color. Start applies both
 * effects. Update reads hull points from the Ship, reapplies damage when the points move by more
 * than a tenth of the maximum, and reapplies rust when Rusty flips. OnSwitched lets Update run
 * only while the LOD listener is switched on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DamagedHull : SingleLODListener
{
	public List<Material> DamageMaterials { get; set; }
    
    private List<Material> _rustMaterials;
	/// <summary>
	/// Original _RustColor of the entry at the same index in _rustMaterials, kept so that rust can
	/// be restored after it has been cleared.
	/// </summary>
	private List<Color> _rustColors;

	public bool Rusty = false;

	public float HullPoints = 0.0f;
	public float MaxHullPoints = 0.0f;
	/// <summary>
	/// Values last written to the materials; Update compares against these to avoid rewriting them
	/// every frame.
	/// </summary>
	private bool _appliedRusty;
	private float _appliedHullPoints;
	private float _appliedMaxHullPoints;
	
	protected override void Awake()
	{
		base.Awake();
		DamageMaterials = new List<Material>();

		_rustMaterials = new List<Material>();

		_rustColors = new List<Color>();

		var renderers = gameObject.GetComponentsInChildren<Renderer>();
		var materials = renderers.SelectMany(r => r.materials).ToArray();
		for(var i=0;i<materials.Length;i++)
		{
			if (materials[i].HasProperty("_Damage"))
                DamageMaterials.Add(materials[i]);
            if (!materials[i].HasProperty("_RustColor"))
                continue;
            _rustMaterials.Add(materials[i]);
            _rustColors.Add(materials[i].GetColor("_RustColor"));
		}
	}

	private void Start()
	{
		ApplyRust();
		ApplyDamage();
	}

	/// <summary>
	/// 将破损的船舶涂装材质应用到所有关联的材质对象
	/// </summary>
	private void ApplyRust()
	{
		// When Rusty is off, every rust material gets Color.clear; when it is on, each gets its
		// stored original color.
		Color defRustValue = Color.clear;
		for (var i = 0; i < this._rustMaterials.Count; i++)
		{
			if (this.Rusty)
			{
				// 角色为破损状态，加载破损时候的涂装
				defRustValue = this._rustColors[i];
			}

			this._rustMaterials[i].SetColor("_RustColor", defRustValue);
		}
		this._appliedRusty = this.Rusty;
	}

	/// <summary>
	/// 修改船舶的损坏度，会等比修改所有的材质
	/// </summary>
	private void ApplyDamage()
	{
		// A maximum near zero would divide by zero, so the materials are left as they are.
		if (Math.Abs(this.MaxHullPoints) > 0.01f)
		{
			//应用破损材质，如果最大耐久大于0,进行破损显示
			float damage = 1.0f - (this.HullPoints / this.MaxHullPoints);
			// Squaring makes wear appear late: at half hull, damage is 0.5 squared, or 0.25; at
			// zero hull it is 1.
			damage = damage * damage;
			for (int i = 0; i != this.DamageMaterials.Count; i++)
			{
				this.DamageMaterials[i].SetFloat("_Damage", damage);
			}
		}

		this._appliedHullPoints = HullPoints;
		this._appliedMaxHullPoints = MaxHullPoints;
	}

	protected override void OnSwitched(bool value)
	{
		this.enabled = value;
	}

	private void Update()
	{
		var ship = this.SpaceObject as Ship;
		if (ship != null)
		{
			this.HullPoints = ship.Props.HullPoints;
			this.MaxHullPoints = ship.Props.MaxHullPoints;
		}

		if (this.Rusty != this._appliedRusty)
		{
			this.ApplyRust();
		}

		// With a maximum of 1000 the threshold is 100, so hull must move more than 100 away from
		// the last applied value before materials update.
		var threshold = this.MaxHullPoints / 10.0f;
		if (Mathf.Abs(this.HullPoints - this._appliedHullPoints) > threshold ||
				Math.Abs(this.MaxHullPoints - _appliedMaxHullPoints) > threshold)
		{
			this.ApplyDamage();
		}
			
	}
}
