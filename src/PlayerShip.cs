public class PlayerShip : Ship
{
	public bool SpawnedInSector;
}
