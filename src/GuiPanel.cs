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

		public void RemoveChild(GuiElement child)
		{
			child.Parent = null;
			this.Children.Remove(child);
		}

		public List<T> ChildrenOfType<T>() where T : GuiElement
		{
			return this.Children.OfType<T>().ToList();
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
