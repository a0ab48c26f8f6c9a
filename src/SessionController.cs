/*
 * Records time-stamped gameplay stats for each play session and turns them into JSON logs.
 * StartNewSession opens a Progress<SessionStat>, which becomes CurrentSession and is kept in
 * Sessions. The floor-cleared handler is subscribed in Start and adds to the session only after
 * one has started. ToLog flattens one session's stats into LogEntry rows sorted by time.
 * PushToFile builds one such array per session, in Sessions order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _DataPersistance;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class SessionController : Singleton<SessionController>
{
    public class LogEntry
    {
        public DateTime Time;
        public string Type;
        public string Category;
        public string Message;
    }
    
    public List<_DataPersistance.Progress<SessionStat>> Sessions = new List<_DataPersistance.Progress<SessionStat>>();
    public _DataPersistance.Progress<SessionStat> CurrentSession;
    public float PlayTime = 0;

    public string LogOutputPath;
    void Start()
    {
        FloorController.Instance.OnFloorCleared += Instance_OnFloorCleared;
    }

    private void Instance_OnFloorCleared(FloorInfo floor, bool skipped = false)
    {
        // Floors cleared before StartNewSession, and the hub's exit (no cellblock), are not recorded.
        if (CurrentSession == null || CellBlockController.Instance.CurrentCellBlockType == CellBlockType.None) return;
        
        CurrentSession.AddStat(new FloorClearedSessionStat()
        {
            FloorNumber = floor.Number,
            CellBlockType = CellBlockController.Instance.CurrentCellBlockType
        });
    }

    public void StartNewSession()
    {
        PlayTime = 0;
        CurrentSession = new _DataPersistance.Progress<SessionStat>();
        Sessions.Add(CurrentSession);
    }
    
    public void PushToFile()
    {
        JArray json = new JArray();
        foreach (var session in Sessions)
        {
            JArray log = ToLog(session);
            json.Add(log);
        }
    }

    private JArray ToLog(_DataPersistance.Progress<SessionStat> session)
    {
        List<LogEntry> logs = new List<LogEntry>();
        // Stats from every group are merged here, and the OrderBy below puts them back in time
        // order.
        foreach (var statlists in session.Stats.Values)
        {
            foreach (var stat in statlists)
            {
                logs.Add(new LogEntry()
                {
                    Time = stat.TimeStamp,
                    Type = stat.GetType().ToString(),
                    Message = stat.ToString()
                });
            }
        }

        // OrderBy is stable, so stats with equal timestamps keep their grouped order.
        return JArray.FromObject(logs.OrderBy(e => e.Time).ToList());
    }
}
