using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The space objects loaded in the level.
/// </summary>
public class ObjectRegistry
{
	private readonly List<SpaceObject> objects = new List<SpaceObject>();

	public void Add(SpaceObject spaceObject)
	{
		this.objects.Add(spaceObject);
	}

	public IEnumerable<T> GetLoaded<T>() where T : SpaceObject
	{
		return this.objects.OfType<T>();
	}
}
