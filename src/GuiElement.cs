using UnityEngine;

namespace Gui
{
	/// <summary>
	/// One element of the GUI tree: a size and a position inside its parent (nothing is drawn).
	/// </summary>
	public class GuiElement
	{
		public Vector2 Position;
		public Vector2 Size;
		public GuiPanel Parent;

		public float SizeX
		{
			get { return this.Size.x; }
			set { this.Size = new Vector2(value, this.Size.y); }
		}

		public float SizeY
		{
			get { return this.Size.y; }
			set { this.Size = new Vector2(this.Size.x, value); }
		}

		public virtual void PeriodicUpdate()
		{
		}
	}
}
