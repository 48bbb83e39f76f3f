using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Carries the data of the cloud functions that take or give it as text: the parameters go as JSON text
/// (under "data"), and lists of server objects come back as JSON text. The server here is a stand-in, so the
/// text is plain.
/// </summary>
public static class SecureUtils
{
    static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

    public static IDictionary<string, object> EncryptCloudCodeParams(Dictionary<string, object> parameters)
    {
        Dictionary<string, object> sent = new Dictionary<string, object>();
        sent.Add("data", JsonConvert.SerializeObject(parameters));
        return sent;
    }

    public static List<JsonObject> DecryptParseObjectList(string data)
    {
        return JsonConvert.DeserializeObject<List<JObject>>(data, s_settings).Select(o => new JsonObject(o)).ToList();
    }
}
