/*
 * Loads the active events once at startup from a Parse cloud function and keys them by event code.
 * It then answers whether an event is running or still in its grace period by comparing the
 * event's end and grace dates with TimeManager's server UTC time. The load is a coroutine that
 * polls the cloud task every frame until it finishes or 10 seconds pass. IsEventLoadingComplete
 * turns true when that attempt ends, whether or not it succeeded, and lookups made before then see
 * an empty dictionary. CheckEventStatus is a separate per-call server query that answers through a
 * callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;
using Newtonsoft.Json;
using System;

public class GameEventManager : MonoSingleton<GameEventManager>
{
    /// <summary>
    /// Holds one event read from a server JSON object; all three dates are measured against server
    /// UTC time, not the device clock.
    /// </summary>
    public class Event
    {
        public string m_id;
        public string m_eventCode;

        public System.DateTime m_startDate;
        public System.DateTime m_endDate;

        public System.DateTime m_graceDate;

        public Event()
        {

        }

        /// <summary>
        /// Copies the object id and the eventCode, startDate, endDate and graceDate fields;
        /// eventCode becomes the dictionary key in AddNewEvent.
        /// </summary>
        public Event(JsonObject obj)
        {
            this.m_id = obj.ObjectId;
            this.m_eventCode = obj.Get<string>("eventCode");
            this.m_startDate = obj.GetJsonDateTime("startDate");
            this.m_endDate = obj.GetJsonDateTime("endDate");
            this.m_graceDate = obj.GetJsonDateTime("graceDate");
        }

        public bool IsActive
        {
            get
            {
                // CompareTo returns zero or more when the end date is at or after server time, so
                // an event stays active up to and including its exact end instant.
                return m_endDate.CompareTo(MonoSingleton<TimeManager>.Instance.ServerUtcTime) >= 0;
            }
        }

        public bool IsStillBeforGracePeriod
        {
            get
            {
                return m_graceDate.CompareTo(MonoSingleton<TimeManager>.Instance.ServerUtcTime) >= 0;
            }
        }


        public int RemainingDay
        {
            get
            {
                // Counts toward the grace date, not the end date. The cast truncates toward zero:
                // 2.9 days left gives 2, and -1.5 gives -1, which is then clamped to 0.
                var timeLeft = m_graceDate - MonoSingleton<TimeManager>.Instance.ServerUtcTime;
                int daysLeft = (int)timeLeft.TotalDays;
                if (daysLeft < 0)
                    daysLeft = 0;

                return daysLeft;
            }
        }
    }

    bool m_completeEventLoading = false;
    public bool IsEventLoadingComplete
    {
        get
        {
            return m_completeEventLoading;
        }
    }


    Dictionary<string, Event> m_activeEvents = new Dictionary<string, Event>();

    protected override void init()
    {
        base.init();
        LoadEvent();
    }

    void LoadEvent()
    {
        // Keeps a second call from starting another load once an attempt has finished.
        if (m_completeEventLoading)
            return;

        StartCoroutine(LoadActiveEventsAsync());
    }

    IEnumerator LoadActiveEventsAsync()
    {
        if (!NetworkUtils.IsConnectionReachable())
        {
            // Going offline still marks loading complete, so nothing waiting on
            // IsEventLoadingComplete is held up; the dictionary simply stays empty.
            m_completeEventLoading = true;
            Debug.Log("[EVENT_MANAGER] Internet connection fail. Will not load events");
            yield break;
        }

        Dictionary<string, object> requestParams = new Dictionary<string, object>();
        requestParams.Add("gameVersionCode", 80);
        Task<string> task = ParseCloud.CallFunctionAsync<string>("getActiveEvents", requestParams);
        Timeout timeout = TimeoutHelper.CreateTimeout(10f);

        // The loop can exit with the task still running, so CheckTaskSuccess judges the task
        // together with the timeout.
        while (!task.IsCompleted && !timeout.HasReached)
        {
            yield return null;
        }

        if (ParseUtils.CheckTaskSuccess("getActiveEvents", task, timeout))
        {
            List<JsonObject> eventDataList = SecureUtils.DecryptParseObjectList(task.Result);
            Debug.Log("[EVENT_MANAGER] //--- LIST OF EVENTS ---//");
            for (int i = 0; i < eventDataList.Count; i++)
            {
                AddNewEvent(new Event(eventDataList[i]));
            }
        }

        // This is set after success and failure alike, so it marks the end of the attempt, not a
        // successful load.
        m_completeEventLoading = true;

    }

    void AddNewEvent(Event newEvent)
    {
        // When two events share a code, the first one stays and later ones are ignored.
        if (m_activeEvents.ContainsKey(newEvent.m_eventCode))
            return;

        Debug.Log("[EVENT_MANAGER] EventAdded: " + newEvent.m_eventCode);
        m_activeEvents.Add(newEvent.m_eventCode, newEvent);

    }

    void RemoveActiveEvent(string eventCode)
    {
        if (m_activeEvents.ContainsKey(eventCode))
        {
            m_activeEvents.Remove(eventCode);
        }
        else
        {
            Debug.LogWarning("[EVENT_MANAGER] " + eventCode + " do not exist");
        }
    }

    /// <summary>
    /// Returns null with a warning for an unknown code, including one already removed by
    /// CheckEventIsActive.
    /// </summary>
    public Event GetEvent(string eventCode)
    {
        if (m_activeEvents.ContainsKey(eventCode))
            return m_activeEvents[eventCode];
        else
            Debug.LogWarning("[EVENT_MANAGER] " + eventCode + " do not exist");

        return null;
    }

    public bool CheckEventIsActive(string eventCode)
    {
        if (m_activeEvents.ContainsKey(eventCode))
        {
            // An event found to be over is dropped from the dictionary once its grace period has
            // ended too, so GetEvent and the grace-period check still find it until then.
            if (m_activeEvents[eventCode].IsActive)
                return true;
            else if (!m_activeEvents[eventCode].IsStillBeforGracePeriod)
                RemoveActiveEvent(eventCode);
        }

        return false;
    }

    public bool CheckEventIsActiveBeforeGracePeriod(string eventCode)
    {
        if (m_activeEvents.ContainsKey(eventCode))
            return m_activeEvents[eventCode].IsStillBeforGracePeriod;

        return false;
    }

    public void CheckEventStatus(string eventCode, Callback<bool> eventStatusCallback)
    {
        StartCoroutine(CheckEventStatusRoutine(eventCode, eventStatusCallback));
    }

    IEnumerator CheckEventStatusRoutine(string eventCode, Callback<bool> eventStatusCallback)
    {
        Dictionary<string, object> requestParams = new Dictionary<string, object>();
        requestParams.Add("eventCode", eventCode);
        Task<bool> task = ParseCloud.CallFunctionAsync<bool>("checkEventStatus", requestParams);
        Timeout timeout = TimeoutHelper.CreateTimeout(30f);

        while (!task.IsCompleted && !timeout.HasReached)
        {
            yield return null;
        }

        bool success = ParseUtils.CheckTaskSuccess("checkEventStatus", task, timeout);
        // On failure the callback is never invoked, so callers cannot count on it firing.
        if (!success)
        {
            Debug.LogWarning("[GAME_EVENT_MANAGER] FAIL TO GET EVENT STATUS");
            yield break;
        }

        bool eventStatus = task.Result;
        if (eventStatusCallback != null)
            eventStatusCallback(eventStatus);
    }
}
