/*
 * Keeps the program's events: every posted event is logged and kept in a bounded history,
 * alarm-level events are also kept in the alarm list and raised through OnAlarmEvent, and the
 * named events that modules subscribe are raised through FireEvent when they are notified.
 * With SaveToDB set, every event is also written to the table "EventData".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;
using Torrozo.Core.RT.DBCore;
using Torrozo.Core.RT.Log;

namespace Torrozo.Core.RT.Event
{
    public class EventManager
    {
        public event Action<EventItem> OnAlarmEvent;
        public event Action<EventItem> FireEvent;

        /// <summary>
        /// Set once the database is ready.
        /// </summary>
        public bool SaveToDB { get; set; }

        private const int HistoryLength = 1000;
        private readonly object _locker = new object();
        private readonly List<EventItem> _history = new List<EventItem>();
        private readonly List<EventItem> _alarms = new List<EventItem>();
        private readonly Dictionary<string, EventItem> _subscribed = new Dictionary<string, EventItem>();
        private int _lastId;

        private static readonly HashSet<EventEnum> AlarmEvents = new HashSet<EventEnum>
        {
            EventEnum.DefaultAlarm, EventEnum.DefaultEventAlarm, EventEnum.DefaultAlarmEventForUplevel,
            EventEnum.DefaultOPError, EventEnum.DefaultFailedDB, EventEnum.OperationFail, EventEnum.ToleranceAlarm,
            EventEnum.MachineAbormal, EventEnum.SwInterlock, EventEnum.SafePlcInterlock, EventEnum.RfOverTemp,
            EventEnum.RFInterlockFailed, EventEnum.RecipeSyntaxError, EventEnum.HostRespFailed,
        };

        private static readonly HashSet<EventEnum> WarningEvents = new HashSet<EventEnum>
        {
            EventEnum.DefaultWarning, EventEnum.DefaultWarningEvent, EventEnum.DefaultWarningMessage,
            EventEnum.DefaultSoftwareExpired, EventEnum.InvalidOperation, EventEnum.AutoModeCanNotDoBecauseOfPm,
            EventEnum.GUIMessageBoxWarning, EventEnum.RecipeFileContentNotValid, EventEnum.RecipeContentInvalid,
            EventEnum.ControlModuleWarningPost,
            // posted by the chamber's error pause itself, so it must not raise the alarm again
            EventEnum.ChamberErrorPauseRecipe,
        };

        public static EventLevel GetLevel(EventEnum id)
        {
            if (AlarmEvents.Contains(id))
                return EventLevel.Alarm;
            if (WarningEvents.Contains(id))
                return EventLevel.Warning;
            return id == EventEnum.DefaultDebug ? EventLevel.Debug : EventLevel.Info;
        }

        public void Post(EventItem item)
        {
            lock (_locker)
            {
                item.Id = ++_lastId;
                _history.Add(item);
                if (_history.Count > HistoryLength)
                    _history.RemoveAt(0);
                if (item.Level >= EventLevel.Alarm)
                    _alarms.Add(item);
            }
            LOG.Write(string.Format("[{0}] {1} {2}: {3}", item.Level, item.Source, item.EventEnum, item.Description));

            // a database failure is itself an event: it is not written, or it would fail again
            if (SaveToDB && item.EventEnum != EventEnum.DefaultFailedDB.ToString())
            {
                DB.Insert("INSERT INTO \"EventData\" (\"OccuringTime\", \"Source\", \"EventEnum\", \"Description\", \"Level\", \"Type\") VALUES (@t, @s, @e, @d, @l, @y);",
                    new NpgsqlParameter("t", item.OccuringTime), new NpgsqlParameter("s", item.Source ?? ""), new NpgsqlParameter("e", item.EventEnum ?? ""),
                    new NpgsqlParameter("d", item.Description ?? ""), new NpgsqlParameter("l", item.Level.ToString()), new NpgsqlParameter("y", item.Type.ToString()));
            }
            if (item.Level >= EventLevel.Alarm)
                OnAlarmEvent?.Invoke(item);
        }

        public void Subscribe(EventItem item)
        {
            lock (_locker)
            {
                _subscribed[item.EventEnum] = item;
            }
        }

        /// <summary>
        /// Raises a subscribed event with its data; its description is formatted with the
        /// message. An event nobody subscribed is logged and not raised.
        /// </summary>
        public void Notify(string eventName, string message, Dictionary<string, string> data)
        {
            EventItem define;
            lock (_locker)
            {
                _subscribed.TryGetValue(eventName, out define);
            }
            if (define == null)
            {
                LOG.Warning("Event {0} is not subscribed", eventName);
                return;
            }

            var item = new EventItem(define.Source, eventName, string.Format(define.Description, message), define.Level, define.Type);
            item.dvid = new Util.SerializableDictionary<string, string>();
            if (data != null)
            {
                foreach (var pair in data)
                    item.dvid[pair.Key] = pair.Value;
            }
            Post(item);
            FireEvent?.Invoke(item);
        }

        public List<EventItem> GetAlarmEvent()
        {
            lock (_locker)
            {
                return _alarms.ToList();
            }
        }

        public void ClearAlarmEvent()
        {
            lock (_locker)
            {
                _alarms.Clear();
            }
        }
    }
}
