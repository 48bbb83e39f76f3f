// Stand-in for the game server's cloud functions, answering from the classes in parse-store.json (dates as
// ISO text, UTC):
// - getGlobalGifts: GlobalGift {messageKey, giftData, createdAt}: those made after the game's last check and
//   those whose ids the game sends back (fetched, not yet claimed).
// - getUserGifts: UserGift {userId, messageKey, giftData}: the user's gifts not yet delivered, which are then
//   marked delivered (true), so each is handed out once.
// - getActiveEvents: Event {eventCode, startDate, endDate, graceDate}: those started and not past their grace date.
// - checkEventStatus: whether the event with that code is between its start and end date.
// giftData is the gift's content as JSON text: [{"m_type": 1 gem / 2 dress / 3 pet, "m_amount": n}].
// The gift functions take their parameters as JSON text under "data"; the lists go back as JSON text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Parse
{
    static class CloudFunctions
    {
        const DateTimeStyles Utc = DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal;

        [CloudFunction("getGlobalGifts")]
        static object GetGlobalGifts(IDictionary<string, object> p)
        {
            JObject data = JObject.Parse((string)p["data"]);
            DateTime lastChecked;
            DateTime.TryParse((string)data["lastDateChecked"], CultureInfo.CurrentCulture, Utc, out lastChecked);
            List<string> ids = data["globalGiftArrayId"].ToObject<List<string>>();
            return List(ParseServer.Find("GlobalGift").Where(o => ids.Contains(o.ObjectId) || Date(o, "createdAt") > lastChecked));
        }

        [CloudFunction("getUserGifts")]
        static object GetUserGifts(IDictionary<string, object> p)
        {
            string userId = (string)JObject.Parse((string)p["data"])["userId"];
            List<ParseObject> gifts = ParseServer.Find("UserGift").Where(o => (string)o.Data["userId"] == userId && o.Data["delivered"]?.ToObject<bool>() != true).ToList();
            foreach (ParseObject gift in gifts)
            {
                gift["delivered"] = true;
                ParseServer.Save(gift);
            }
            return List(gifts);
        }

        [CloudFunction("getActiveEvents")]
        static object GetActiveEvents(IDictionary<string, object> p)
        {
            DateTime now = DateTime.UtcNow;
            return List(ParseServer.Find("Event").Where(o => Date(o, "startDate") <= now && now <= Date(o, "graceDate")));
        }

        [CloudFunction("checkEventStatus")]
        static object CheckEventStatus(IDictionary<string, object> p)
        {
            DateTime now = DateTime.UtcNow;
            return ParseServer.Find("Event").Any(o => (string)o.Data["eventCode"] == (string)p["eventCode"]
                && Date(o, "startDate") <= now && now <= Date(o, "endDate"));
        }

        static DateTime Date(ParseObject o, string key)
        {
            return DateTime.Parse((string)o.Data[key], CultureInfo.InvariantCulture, Utc);
        }

        static string List(IEnumerable<ParseObject> objects)
        {
            return new JArray(objects.Select(o => o.Data)).ToString(Formatting.None);
        }
    }
}
