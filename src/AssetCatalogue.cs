/*
 * Loads an asset at once through Resources, by its name with any extension removed (for example
 * "ui/icon.png" becomes "ui/icon"). It wraps the result in a request whose IsDone is always true.
 */
using UnityEngine;

namespace Unity5AssetHandling
{
	/// <summary>
	/// Loads named assets through the engine's Resources.
	/// </summary>
	public class AssetCatalogue
	{
		public static readonly AssetCatalogue Instance = new AssetCatalogue();

		public AssetRequest Request(string name, bool loadAsync)
		{
			return new AssetRequest(Resources.Load(System.IO.Path.ChangeExtension(name, null)));
		}
	}

	public class AssetRequest
	{
		public readonly Object Asset;

		public AssetRequest(Object asset)
		{
			this.Asset = asset;
		}

		public bool IsDone
		{
			get { return true; }
		}
	}
}
