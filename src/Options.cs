using UnityEngine;

namespace Gui
{
	/// <summary>
	/// The fonts and colours the GUI shares.
	/// </summary>
	public static class Options
	{
		public static Font FontBGM_BT = new Font("BGM_BT");
		public static Font FontVerdana = new Font("Verdana");
		public static Color ColorDarkened = new Color(0.6f, 0.6f, 0.6f);
	}
}
