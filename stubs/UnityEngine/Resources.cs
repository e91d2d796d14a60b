// Engine stand-in: plain replacement for the Unity engine's Resources (asset lookup) so the client's scripts run without the engine.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // Assets come from the table the host fills (Add), then from files under <app dir>/Resources as Texture2D.
    public static class Resources
    {
        private static readonly Dictionary<string, Object> table = new Dictionary<string, Object>();

        // The stand-in's asset import. A GameObject added here becomes an asset: not live, not updated, only copied by Instantiate.
        public static void Add(string path, Object asset)
        {
            if (asset is GameObject go) Engine.MakeAsset(go);
            table[path] = asset;
        }

        // Empties the host-filled table (files are loaded again on demand).
        public static void Clear() { table.Clear(); }

        public static Object Load(string path) { return Load<Object>(path); }

        public static T Load<T>(string path) where T : Object
        {
            if (path == null) return null;
            if (table.TryGetValue(path, out var asset) && asset is T hit && IsAliveAsset(asset)) return hit;
            if (!typeof(T).IsAssignableFrom(typeof(Texture2D))) return null;
            var texture = LoadTextureFile(path);
            if (texture is null) return null;
            table[path] = texture;
            return texture as T;
        }

        private static bool IsAliveAsset(Object o) { return o; }

        private static Texture2D LoadTextureFile(string path)
        {
            string root = Path.Combine(AppContext.BaseDirectory, "Resources");
            string full = Path.Combine(root, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full);
            string wanted = Path.GetFileName(full);
            if (dir == null || !Directory.Exists(dir)) return null;
            string found = null;
            foreach (var file in Directory.GetFiles(dir))
            {
                if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                string fileName = Path.GetFileName(file);
                if (fileName == wanted || Path.GetFileNameWithoutExtension(file) == wanted) { found = file; break; }
                if (found == null && string.Equals(Path.GetFileNameWithoutExtension(file), wanted, StringComparison.OrdinalIgnoreCase)) found = file;
            }
            if (found == null) return null;
            var texture = new Texture2D { name = Path.GetFileNameWithoutExtension(found) };
            ReadPngSize(found, texture);
            return texture;
        }

        private static void ReadPngSize(string file, Texture2D texture)
        {
            try
            {
                var header = new byte[24];
                using (var stream = File.OpenRead(file))
                {
                    if (stream.Read(header, 0, 24) < 24) return;
                }
                if (header[1] != 'P' || header[2] != 'N' || header[3] != 'G') return;
                texture.width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
                texture.height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
            }
            catch (IOException)
            {
            }
        }
    }
}
