using System;
using System.Globalization;
using Newtonsoft.Json.Linq;

/// <summary>
/// A server object as a cloud function returns it in JSON: its id, its fields, and its dates (ISO text, UTC).
/// </summary>
public class JsonObject
{
    readonly JObject m_data;

    public JsonObject(JObject data)
    {
        m_data = data;
    }

    public string ObjectId
    {
        get { return Get<string>("objectId"); }
    }

    public T Get<T>(string key)
    {
        return m_data[key].ToObject<T>();
    }

    public DateTime GetJsonDateTime(string key)
    {
        return DateTime.Parse(Get<string>(key), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
    }
}
