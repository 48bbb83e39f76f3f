// Stand-in for the game's Parse server: the objects live in parse-store.json in the data folder as
// { "ClassName": [ { "objectId": ..., "createdAt": ..., "updatedAt": ..., field: value, ... } ] }, read on each
// query (so it can be edited between runs) and written on each save. Cloud functions are static methods
// marked [CloudFunction("name")] taking the call's parameters and returning the answer (found on first use),
// or handlers given to AddFunction.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Parse
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CloudFunctionAttribute : Attribute
    {
        public readonly string Name;

        public CloudFunctionAttribute(string name)
        {
            Name = name;
        }
    }

    public static class ParseServer
    {
        static readonly Dictionary<string, Func<IDictionary<string, object>, object>> s_functions = new Dictionary<string, Func<IDictionary<string, object>, object>>();

        static ParseServer()
        {
            foreach (Type type in typeof(ParseServer).Assembly.GetTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    CloudFunctionAttribute function = method.GetCustomAttribute<CloudFunctionAttribute>();
                    if (function != null)
                        AddFunction(function.Name, method.CreateDelegate<Func<IDictionary<string, object>, object>>());
                }
            }
        }

        public static string StorePath => Path.Combine(Application.persistentDataPath, "parse-store.json");

        public static void AddFunction(string name, Func<IDictionary<string, object>, object> handler)
        {
            s_functions[name] = handler;
        }

        /// <summary>The stored objects of a class, as they are in the file now.</summary>
        public static List<ParseObject> Find(string className)
        {
            JArray objects = ReadStore()[className] as JArray;
            if (objects == null)
                return new List<ParseObject>();
            return objects.OfType<JObject>().Select(o => new ParseObject(className, o)).ToList();
        }

        /// <summary>Writes the object into the store: a new one gets an objectId and createdAt.</summary>
        public static void Save(ParseObject obj)
        {
            JObject store = ReadStore();
            JArray objects = store[obj.ClassName] as JArray;
            if (objects == null)
                store[obj.ClassName] = objects = new JArray();
            string now = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
            if (obj.ObjectId == null)
            {
                obj.Data.AddFirst(new JProperty("createdAt", now));
                obj.Data.AddFirst(new JProperty("objectId", Guid.NewGuid().ToString("N").Substring(0, 10)));
            }
            obj.Data["updatedAt"] = now;
            JToken old = objects.FirstOrDefault(o => (string)o["objectId"] == obj.ObjectId);
            if (old != null)
                old.Replace(obj.Data.DeepClone());
            else
                objects.Add(obj.Data.DeepClone());
            File.WriteAllText(StorePath, store.ToString(Formatting.Indented));
        }

        internal static object Call(string name, IDictionary<string, object> parameters)
        {
            Func<IDictionary<string, object>, object> handler;
            if (!s_functions.TryGetValue(name, out handler))
                throw new ParseException("Invalid function: " + name);
            return handler(parameters);
        }

        /// <summary>A completed task with the work's result, or a faulted one (no connection, or the work threw).</summary>
        internal static Task<T> Answer<T>(Func<T> work)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
                return Task.FromException<T>(new ParseException("The Internet connection appears to be offline."));
            try
            {
                return Task.FromResult(work());
            }
            catch (Exception e)
            {
                return Task.FromException<T>(e);
            }
        }

        static JObject ReadStore()
        {
            if (!File.Exists(StorePath))
                return new JObject();
            using (JsonTextReader reader = new JsonTextReader(new StringReader(File.ReadAllText(StorePath))))
            {
                reader.DateParseHandling = DateParseHandling.None;
                return JObject.Load(reader);
            }
        }
    }
}
