// Stand-in for the Unity engine's Resources: reads the build output's Resources folder. Prefabs
// and assets are plain JSON (see the README); .bytes/.txt/.xml give a TextAsset, .png a
// Texture2D or Sprite, .wav an AudioClip.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            // The type only picks between a Sprite and a Texture2D for a .png. Any other file
            // comes back as whatever its extension loads, even when that is not the requested
            // type, whereas Unity's Resources.Load gives null for an asset not of the requested
            // type.
            string key = path + "|" + (type == typeof(Sprite) ? "sprite" : "");
            if (loaded.TryGetValue(key, out var cached)) return cached;
            var file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Root, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Root, path)), Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            if (file == null) return null;
            Object asset;
            switch (Path.GetExtension(file))
            {
                case ".prefab": asset = LoadPrefab(JsonMapper.ToObject(File.ReadAllText(file))); break;
                case ".asset": asset = LoadAsset(JsonMapper.ToObject(File.ReadAllText(file))); break;
                case ".png":
                    var tex = Texture2D.DecodePNG(File.ReadAllBytes(file));
                    tex.name = Path.GetFileName(path);
                    asset = type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero) : tex;
                    break;
                case ".wav": asset = AudioClip.FromWav(File.ReadAllBytes(file)); break;
                default: asset = new TextAsset { bytes = File.ReadAllBytes(file) }; break;
            }
            asset.name = Path.GetFileName(path);
            return loaded[key] = asset;
        }

        /// <summary>
        /// Does nothing here and returns nothing, unlike Unity, which unloads assets nothing
        /// references and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var found)) return found;
            found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.FullName == name || t.Name == name && typeof(Object).IsAssignableFrom(t))
                ?? throw new TypeLoadException("No type " + name);
            return types[name] = found;
        }

        static Object LoadAsset(JsonData json)
        {
            var asset = (Object)Activator.CreateInstance(FindType((string)json["type"]), true);
            if (json.ContainsKey("fields")) Fill(asset, json["fields"], null);
            return asset;
        }

        /// <summary>A prefab is not in the scene: nothing in it wakes, only its copies.</summary>
        static GameObject LoadPrefab(JsonData json)
        {
            var fills = new List<(object, JsonData)>();
            var root = Build(json, null, fills);
            foreach (var (target, fields) in fills) Fill(target, fields, root);
            return root;
        }

        static GameObject Build(JsonData node, Transform parent, List<(object, JsonData)> fills)
        {
            var go = new GameObject((string)node["name"], false);
            if (parent != null) go.transform.SetParent(parent, false);
            if (node.ContainsKey("active")) go.SetActive((bool)node["active"]);
            if (node.ContainsKey("components"))
                foreach (JsonData c in node["components"])
                {
                    var type = FindType((string)c["type"]);
                    var component = go.GetComponent(type) is Transform t ? t : go.AddComponent(type);
                    if (c.ContainsKey("fields")) fills.Add((component, c["fields"]));
                }
            if (node.ContainsKey("children"))
                foreach (JsonData child in node["children"]) Build(child, go.transform, fills);
            return go;
        }

        static void Fill(object target, JsonData fields, GameObject root)
        {
            foreach (var name in fields.Keys)
            {
                var field = Clone.SerializedFields(target.GetType()).FirstOrDefault(f => f.Name == name)
                    ?? throw new MissingFieldException(target.GetType().Name, name);
                field.SetValue(target, Convert(fields[name], field.FieldType, root));
            }
        }

        /// <summary>A path of names, each found at any depth below the one before it.</summary>
        static GameObject Find(GameObject root, string path)
        {
            var at = root;
            foreach (var part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
                at = at.GetComponentsInChildren<Transform>(true).Skip(1).FirstOrDefault(t => t.name == part)?.gameObject
                    ?? throw new ArgumentException("No object " + path + " in " + root.name);
            return at;
        }

        static object Convert(JsonData v, Type t, GameObject root)
        {
            if (v == null) return null;
            if (t == typeof(string)) return (string)v;
            if (t == typeof(bool)) return (bool)v;
            if (t.IsEnum) return v.IsString ? Enum.Parse(t, (string)v) : Enum.ToObject(t, (int)v);
            if (t.IsPrimitive) return System.Convert.ChangeType(v.IsInt ? (int)v : v.IsLong ? (long)v : (double)v, t);
            if (typeof(UnityEventBase).IsAssignableFrom(t))
            {
                var e = (UnityEventBase)Activator.CreateInstance(t);
                foreach (JsonData call in v)
                {
                    var parts = ((string)call["call"]).Split('.');
                    e.m_PersistentCalls.Add(new PersistentCall { target = Find(root, (string)call["ref"]).GetComponent(FindType(parts[0])), methodName = parts[1] });
                }
                return e;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (v.ContainsKey("asset")) return Load((string)v["asset"], t);
                var go = Find(root, (string)v["ref"]);
                return t == typeof(GameObject) || t == typeof(Object) ? go : go.GetComponent(t);
            }
            var element = Clone.ElementType(t);
            if (element != null)
            {
                return Clone.Collection(t, element, Enumerable.Range(0, v.Count).Select(i => Convert(v[i], element, root)).ToArray());
            }
            var made = Activator.CreateInstance(t, true);
            if (t.IsValueType)
            {
                var parts = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
                for (int i = 0; i < v.Count; i++) parts[i].SetValue(made, System.Convert.ToSingle(v[i].IsDouble ? (double)v[i] : (int)v[i]));
                return made;
            }
            Fill(made, v, root);
            return made;
        }
    }
}
