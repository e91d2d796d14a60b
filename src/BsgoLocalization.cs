using System;
using System.Collections.Generic;
using System.IO;

namespace Gui
{
	/// <summary>
	/// Texts by key from localization.txt (key=text lines). A key is written "%$key%" or plain; an
	/// unknown key comes back as it is. Arguments are formatted into the text.
	/// </summary>
	public static class BsgoLocalization
	{
		private static Dictionary<string, string> table;

		public static string Get(string key, params object[] args)
		{
			if (table == null)
			{
				table = new Dictionary<string, string>();
				foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "localization.txt")))
				{
					int eq = line.IndexOf('=');
					if (eq > 0)
					{
						table[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n");
					}
				}
			}

			string text;
			if (!table.TryGetValue(key.Trim('%').TrimStart('$'), out text))
			{
				text = key;
			}
			return args.Length > 0 ? string.Format(text, args) : text;
		}

		public static string GetForLevel(string key, byte level)
		{
			return Get(key + "." + level);
		}
	}
}
