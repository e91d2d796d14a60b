/// <summary>
/// A player's ship; ChangeVisibility stores the flag and, when a model root exists, shows or hides
/// that root.
/// </summary>
public class PlayerShip : Ship
{
	public bool SpawnedInSector;
	public Player Player;
	public readonly Flag IsLoaded = new Flag();
	public ShipCardLight ShipCardLight = new ShipCardLight();
	public bool IsVisible = true;

	public void ChangeVisibility(bool visible, ChangeVisibilityReason reason)
	{
		this.IsVisible = visible;
		if (this.Root != null)
		{
			this.Root.gameObject.SetActive(visible);
		}
	}
}
