/// <summary>
/// Movement data of a space object: its gear and march speed.
/// </summary>
public class MovementController
{
	public Gear Gear;
	public float MarchSpeed;
}
