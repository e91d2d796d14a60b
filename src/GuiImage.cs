using UnityEngine;

namespace Gui
{
	/// <summary>
	/// A texture, sized as the texture is.
	/// </summary>
	public class GuiImage : GuiElement
	{
		public readonly Texture2D Texture;

		public GuiImage(string path)
			: this(Resources.Load<Texture2D>(path))
		{
		}

		public GuiImage(Texture2D texture)
		{
			this.Texture = texture;
			this.Size = new Vector2(texture.width, texture.height);
		}
	}
}
