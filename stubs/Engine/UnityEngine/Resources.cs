// Stand-in for UnityEngine.Resources and TextAsset. Assets under Resources/ beside the program:
// ScriptableObjects from <path>.json (their fields as Unity serializes them; a field holding an asset is
// the asset's path), text from <path>.txt or .json, prefabs from builders the game registers, and a blank
// placeholder for art (textures and the like). Loaded assets are cached until EngineLoop.Reset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> s_builders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(string, Type), Object> s_assets = new Dictionary<(string, Type), Object>();
        static readonly JsonSerializerSettings s_json = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Converters = { new AssetPathConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        static Resources()
        {
            EngineLoop.OnReset += () => { s_prefabs.Clear(); s_assets.Clear(); };
        }

        /// <summary>The prefab at that path is made by the builder, once, as an asset (out of the scene, never awoken).</summary>
        public static void RegisterPrefab(string path, Func<GameObject> builder)
        {
            s_builders[path] = builder;
            s_prefabs.Remove(path);
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>The asset at that path (no extension) as that type, or null when there is none.</summary>
        public static Object Load(string path, Type type)
        {
            if (s_builders.ContainsKey(path) && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                GameObject prefab = Prefab(path);
                return type == typeof(Object) || type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            if (s_assets.TryGetValue((path, type), out Object cached) && cached) return cached;

            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (!File.Exists(file + ".json")) return null;
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = name;
                s_assets[(path, type)] = so;
                JsonConvert.PopulateObject(File.ReadAllText(file + ".json"), so, s_json);
                return so;
            }
            Object asset = null;
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string text = File.Exists(file + ".txt") ? file + ".txt" : File.Exists(file + ".json") ? file + ".json" : null;
                if (text != null) asset = new TextAsset(File.ReadAllText(text));
            }
            else if (!type.IsAbstract && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
                asset = (Object)Activator.CreateInstance(type, true);
            if (asset == null) return null;
            asset.name = name;
            return s_assets[(path, type)] = asset;
        }

        static GameObject Prefab(string path)
        {
            if (s_prefabs.TryGetValue(path, out GameObject prefab) && prefab) return prefab;
            bool building = EngineLoop.s_buildingAsset;
            EngineLoop.s_buildingAsset = true;
            try { prefab = s_builders[path](); }
            finally { EngineLoop.s_buildingAsset = building; }
            return s_prefabs[path] = prefab;
        }

        /// <summary>JSON members are the fields Unity serializes (outside the .NET library's own types).</summary>
        class FieldResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                if (type.Assembly == typeof(object).Assembly) return base.CreateProperties(type, memberSerialization);
                List<JsonProperty> list = new List<JsonProperty>();
                foreach (FieldInfo f in Cloner.SerializedFields(type))
                {
                    JsonProperty p = CreateProperty(f, memberSerialization);
                    p.Readable = p.Writable = true;
                    list.Add(p);
                }
                return list;
            }
        }

        /// <summary>A field holding an asset is written as the asset's path, loaded as the field's type.</summary>
        class AssetPathConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override bool CanWrite => false;
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String) return Load((string)reader.Value, objectType);
                reader.Skip();
                return null;
            }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }
    }
}
