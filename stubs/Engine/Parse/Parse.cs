// Stand-in for the Parse SDK (ParseObject, ParseQuery, ParseCloud, ParseException), answered by the local
// server stand-in (ParseServer.cs). Every task comes back already completed, or faulted when there is no connection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
    /// <summary>
    /// Holds only a message in this stub, while the SDK's ParseException also carries an error code
    /// in its Code property.
    /// </summary>
    public class ParseException : Exception
    {
        public ParseException(string message) : base(message)
        {
        }
    }

    public class ParseObject
    {
        public ParseObject(string className) : this(className, new JObject())
        {
        }

        internal ParseObject(string className, JObject data)
        {
            ClassName = className;
            Data = data;
        }

        /// <summary>The stored entry: objectId, createdAt, updatedAt and the fields.</summary>
        internal JObject Data { get; }
        public string ClassName { get; }
        public string ObjectId => (string)Data["objectId"];

        public object this[string key]
        {
            // A missing key gives null here, unlike the SDK, whose indexer throws
            // KeyNotFoundException; a nested array or object comes back as a JToken, not as the
            // lists and dictionaries the SDK returns.
            get { JToken token = Data[key]; return token is JValue value ? value.Value : token; }
            set { Data[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value); }
        }

        public T Get<T>(string key)
        {
            JToken token;
            if (!Data.TryGetValue(key, out token))
                throw new KeyNotFoundException("No field " + key + " in " + ClassName);
            return token.ToObject<T>();
        }

        public Task SaveAsync()
        {
            return ParseServer.Answer<object>(() => { ParseServer.Save(this); return null; });
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className, new List<KeyValuePair<string, JToken>>());
        }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        readonly string m_className;
        readonly List<KeyValuePair<string, JToken>> m_equalTo;

        internal ParseQuery(string className, List<KeyValuePair<string, JToken>> equalTo)
        {
            m_className = className;
            m_equalTo = equalTo;
        }

        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            List<KeyValuePair<string, JToken>> equalTo = new List<KeyValuePair<string, JToken>>(m_equalTo);
            equalTo.Add(new KeyValuePair<string, JToken>(key, value == null ? JValue.CreateNull() : JToken.FromObject(value)));
            return new ParseQuery<T>(m_className, equalTo);
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            return ParseServer.Answer(() => Find());
        }

        public Task<T> FirstOrDefaultAsync()
        {
            return ParseServer.Answer(() => Find().FirstOrDefault());
        }

        IEnumerable<T> Find()
        {
            return ParseServer.Find(m_className)
                .Where(o => m_equalTo.All(e => JToken.DeepEquals(o.Data[e.Key], e.Value)))
                .Cast<T>().ToList();
        }
    }

    public static class ParseCloud
    {
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            return ParseServer.Answer(() =>
            {
                object result = ParseServer.Call(name, parameters);
                return result == null || result is T ? (T)result : JToken.FromObject(result).ToObject<T>();
            });
        }
    }
}
