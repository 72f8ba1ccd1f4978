/*
 * Static entry point for posting events, log entries, dialogs and notifications. Each call
 * builds an EventItem and hands it to the EventManager.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Torrozo.Core.RT.DBCore;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.Event
{
    /// <summary>
    /// Every method forwards to the single EventManager from
    /// Singleton&lt;EventManager&gt;.Instance.
    /// </summary>
    public static class EV
    {
        private static EventManager Manager
        {
            get { return Singleton<EventManager>.Instance; }
        }

        /// <summary>
        /// The event's text is its arguments joined; its level follows the event id.
        /// </summary>
        public static void PostMessage<T>(string module, T eventId, params object[] args) where T : struct
        {
            // eventId is read through its integer value, so any enum T maps to the EventEnum with
            // the same number. The event name is that member's name, or the bare number when no
            // member has that value.
            EventEnum id = (EventEnum)Convert.ToInt32(eventId);
            // The args are joined with ", ": the call PostMessage(m, id, "a", 3) gives the text
            // "a, 3". Callers that pass Module and Display first get text that begins with them.
            Manager.Post(new EventItem(module, id.ToString(), string.Join(", ", args), EventManager.GetLevel(id), EventType.EventUI_Notify));
        }

        /// <summary>
        /// The int level is cast to EventLevel without checking, so a number outside the enum is
        /// passed on as it is.
        /// </summary>
        public static void PostInfoLog(string module, string message, int level = (int)EventLevel.Info)
        {
            Manager.Post(new EventItem(module, EventEnum.EventLogInfo.ToString(), message, (EventLevel)level, EventType.EventUI_Notify));
        }

        public static void PostWarningLog(string module, string message, int level = (int)EventLevel.Warning)
        {
            Manager.Post(new EventItem(module, EventEnum.DefaultWarning.ToString(), message, (EventLevel)level, EventType.EventUI_Notify));
        }

        public static void PostNotificationMessage(string message)
        {
            Manager.Post(new EventItem("System", EventEnum.GeneralInfo.ToString(), message, EventLevel.Info, EventType.EventUI_Notify));
        }

        public static void PostPopDialogMessage(EventLevel level, string title, string message)
        {
            // The title goes into the event's module slot, and the event type is the dialog type
            // instead of the UI notification.
            Manager.Post(new EventItem(title, EventEnum.GUIMessageBoxWarning.ToString(), message, level, EventType.Dialog_Nofity));
        }

        public static void PostSoundMessage(string message)
        {
            Manager.Post(new EventItem("System", EventEnum.GeneralInfo.ToString(), message, EventLevel.Info, EventType.Sound_Notify));
        }

        public static void Subscribe(EventItem item)
        {
            Manager.Subscribe(item);
        }

        public static void Notify(string module, string eventName, string message)
        {
            // The module argument is not passed on; only the event name and message reach the
            // manager.
            Manager.Notify(eventName, message, null);
        }

        public static void Notify(string eventName, SerializableDictionary<string, string> data)
        {
            Manager.Notify(eventName, null, data);
        }

        public static List<EventItem> GetAlarmEvent()
        {
            return Manager.GetAlarmEvent();
        }

        /// <summary>
        /// The stored events that the query selects from "EventData"; empty when it fails. The query
        /// runs read-only.
        /// </summary>
        public static List<EventItem> QueryDBEvent(string sql)
        {
            var result = new List<EventItem>();
            // The SQL text is run exactly as given.
            DataSet data = DB.ExecuteReadOnlyDataset(sql);
            // A null result or a result with no tables gives an empty list.
            if (data == null || data.Tables.Count == 0)
                return result;
            foreach (DataRow row in data.Tables[0].Rows)
            {
                EventLevel level;
                EventType type;
                // When TryParse fails, it leaves the enum's default value, so the row still gets
                // added.
                Enum.TryParse(Convert.ToString(row["Level"]), out level);
                Enum.TryParse(Convert.ToString(row["Type"]), out type);
                // Convert.ToString turns a DBNull cell into an empty string. A DBNull Id or
                // OccuringTime makes its conversion throw out of this method.
                result.Add(new EventItem(Convert.ToString(row["Source"]), Convert.ToString(row["EventEnum"]), Convert.ToString(row["Description"]), level, type)
                {
                    Id = Convert.ToInt32(row["Id"]),
                    OccuringTime = Convert.ToDateTime(row["OccuringTime"]),
                });
            }
            return result;
        }

        public static void ClearAlarmEvent()
        {
            // Forwards to the manager, which decides which alarms are cleared.
            Manager.ClearAlarmEvent();
        }
    }
}
