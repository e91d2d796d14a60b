using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// An element holding children, each placed at a position inside it.
	/// </summary>
	public class GuiPanel : GuiElement
	{
		public readonly List<GuiElement> Children = new List<GuiElement>();

		public virtual void AddChild(GuiElement child)
		{
			child.Parent = this;
			this.Children.Add(child);
		}

		public void AddChild(GuiElement child, Vector2 position)
		{
			child.Position = position;
			this.AddChild(child);
		}

		/// <summary>
		/// Places the child by the alignment inside this panel's current size, moved by the offset.
		/// </summary>
		public void AddChild(GuiElement child, Align align, Vector2 offset)
		{
			int column = (int)align % 3, row = (int)align / 3;
			this.AddChild(child, new Vector2((this.SizeX - child.SizeX) * column / 2, (this.SizeY - child.SizeY) * row / 2) + offset);
		}

		public virtual void RemoveChild(GuiElement child)
		{
			child.Parent = null;
			this.Children.Remove(child);
		}

		public List<T> ChildrenOfType<T>() where T : GuiElement
		{
			return this.Children.OfType<T>().ToList();
		}

		/// <summary>
		/// Places the children one after another along the axis, (1, 0) or (0, 1).
		/// </summary>
		protected void LayOut(Vector2 axis)
		{
			Vector2 at = Vector2.zero;
			foreach (GuiElement child in this.Children)
			{
				child.Position = at;
				at += new Vector2(child.SizeX * axis.x, child.SizeY * axis.y);
			}
		}

		public override void PeriodicUpdate()
		{
			foreach (GuiElement child in this.Children.ToArray())
			{
				child.PeriodicUpdate();
			}
		}
	}
}
