namespace Gui
{
	/// <summary>
	/// Where a child sits inside its parent: rows upper, middle, lower; columns left, center, right.
	/// </summary>
	public enum Align
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}
}
