// Stand-in for the intrusion-alarm panel library (InnerRangeHardware): a connection to the panel. The panel is
// held in memory, loaded from a JSON data file named by the setting INNERRANGE_PANEL_FILE (default
// <AppContext.BaseDirectory>/stubdata/innerrange-panel.json). Login checks the address and the credentials, answering
// after INNERRANGE_LOGIN_DELAY_MS (default at once);
// area controls change the in-memory states and raise MonitorUpdated; while logged in the data file is watched,
// so that a state edited in it raises MonitorUpdated and new activity lines raise ActivityUpdated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using InnerRangeHardware.DTO;
using InnerRangeHardware.Entity;
using InnerRangeHardware.EventArg;
using Lcd.Logging.Abstractions;

namespace InnerRangeHardware
{
    public enum MonitorRequired
    {
        False,
        True
    }

    public class AreasSummary
    {
        /// <summary>Areas keyed by area id.</summary>
        public Dictionary<string, AreaItem> Areas { get; set; } = new Dictionary<string, AreaItem>();
    }

    public class AreaItem
    {
        public EntityInfo EntityInfo { get; set; }

        /// <summary>AreaPublicState flags as a number.</summary>
        public int CurrentState { get; set; }
    }

    public class Hardware : IDisposable
    {
        public const string PanelFileSetting = "INNERRANGE_PANEL_FILE";

        public const string ExitDelaySetting = "INNERRANGE_EXIT_DELAY_MS";

        public const string LoginDelaySetting = "INNERRANGE_LOGIN_DELAY_MS";

        private const int ReloadDebounceMs = 100;

        private readonly object sync = new object();
        private readonly object reloadSync = new object();
        private readonly ILcdLogger logger;
        private readonly MonitorRequired monitor;
        private readonly string id;
        private readonly string panelFile;
        private readonly int exitDelayMs;

        private string ip;
        private string user;
        private string password;

        // The panel as this connection holds it.
        private string panelAddress;
        private List<PanelUser> users = new List<PanelUser>();
        private readonly List<PanelArea> areas = new List<PanelArea>();

        // What the data file said when last read: an area's state there, and how many activity lines it had.
        private readonly Dictionary<string, int> fileStates = new Dictionary<string, int>();
        private int activitySeen;

        private readonly Dictionary<string, Timer> exitDelays = new Dictionary<string, Timer>();
        private FileSystemWatcher watcher;
        private Timer reloadTimer;
        private bool disposed;

        public Hardware(string ip, string user, string password, ILcdLogger logger, MonitorRequired monitor, string id)
        {
            this.ip = ip;
            this.user = user;
            this.password = password;
            this.logger = logger;
            this.monitor = monitor;
            this.id = id;

            panelFile = Setting(PanelFileSetting, Path.Combine(AppContext.BaseDirectory, "stubdata", "innerrange-panel.json"));

            exitDelayMs = int.TryParse(Setting(ExitDelaySetting, "1000"), out int delay) && delay >= 0 ? delay : 1000;

            HardwareAreas = new AreasSummary();

            MonitorList = new List<object>();

            try
            {
                PanelData data = PanelData.Read(panelFile);

                panelAddress = data.Address;

                users = data.Users;

                foreach (PanelArea area in data.Areas.Where(a => !string.IsNullOrEmpty(a.Id)))
                {
                    areas.Add(area);

                    fileStates[area.Id] = area.State;
                }

                activitySeen = data.Activity.Count;
            }
            catch (Exception ex)
            {
                // No data: no panel answers at any address, so every login is refused.
                logger?.Exception(ex, "Panel data file {0} could not be read", panelFile);
            }
        }

        /// <summary>Raised when a monitored area's state changes.</summary>
        public event EventHandler<InnerRangeMonitorEventArgs> MonitorUpdated;

        /// <summary>Raised with an area's new activity lines.</summary>
        public event EventHandler<InnerRangeActivityEventArgs> ActivityUpdated;

        public bool SystemReady { get; private set; }

        public string Username
        {
            get { return user; }
        }

        /// <summary>Ids of the areas monitored since the last login.</summary>
        public List<object> MonitorList { get; private set; }

        /// <summary>The areas as of the last login or GetAreasSummary; states follow the monitor updates.</summary>
        public AreasSummary HardwareAreas { get; private set; }

        /// <summary>Logs in to the panel. Completes when the panel answers (after INNERRANGE_LOGIN_DELAY_MS, read at each
        /// login; default at once); SystemReady tells the outcome.</summary>
        public async Task Login()
        {
            if (int.TryParse(Setting(LoginDelaySetting, "0"), out int answerMs) && answerMs > 0)
                await Task.Delay(answerMs);

            string refusal = null;

            lock (sync)
            {
                if (disposed)
                    refusal = "the connection is disposed";
                else if (panelAddress == null || !string.Equals((ip ?? string.Empty).Trim(), panelAddress.Trim(), StringComparison.OrdinalIgnoreCase))
                    refusal = string.Format("no panel answers at address '{0}'", ip);
                else if (!users.Any(u => u.Name == user && u.Password == password))
                    refusal = string.Format("user name '{0}' or its password refused", user);

                if (refusal == null)
                {
                    SystemReady = true;

                    HardwareAreas = BuildSummary();

                    MonitorList = monitor == MonitorRequired.True ? areas.Select(a => (object)a.Id).ToList() : new List<object>();

                    StartWatching();
                }
                else
                {
                    SystemReady = false;

                    HardwareAreas = new AreasSummary();

                    MonitorList = new List<object>();

                    StopWatching();
                }
            }

            if (refusal == null)
                logger?.Event(LogEventLevel.Information, string.Format("Panel {0}: logged in as '{1}', {2} areas", ip, user, HardwareAreas.Areas.Count));
            else
                logger?.Event(LogEventLevel.Warning, string.Format("Panel login refused: {0}", refusal));
        }

        /// <summary>Takes a new address and credentials and drops the login; call Login() next.</summary>
        public Task<Hardware> ReConnect(ReConnectRequestDTO request)
        {
            lock (sync)
            {
                if (request != null)
                {
                    ip = request.IPAddress;
                    user = request.UserName;
                    password = request.Password;
                }

                SystemReady = false;

                HardwareAreas = new AreasSummary();

                MonitorList = new List<object>();

                StopWatching();
            }

            logger?.Event(LogEventLevel.Information, string.Format("Panel connection set to {0} as '{1}'", ip, user));

            return Task.FromResult(this);
        }

        /// <summary>The panel's areas; an empty summary when not logged in.</summary>
        public Task<AreasSummary> GetAreasSummary()
        {
            lock (sync)
            {
                if (!SystemReady)
                    return Task.FromResult(new AreasSummary());

                HardwareAreas = BuildSummary();

                return Task.FromResult(BuildSummary());
            }
        }

        public Task<AreasActivityResponseDTO> SetAreaActivity(string areaId, IRApiControlArea control)
        {
            return Task.FromResult(Control(areaId, control, null, false));
        }

        /// <summary>As SetAreaActivity, performed by the user with the PIN (<paramref name="pin"/>, else the control's OtherUserPIN).</summary>
        public Task<AreasActivityResponseDTO> SetAreaActivityByPin(string areaId, IRApiControlArea control, string pin)
        {
            if (string.IsNullOrEmpty(pin) && control != null && control.ExecuteAsOtherUser)
                pin = control.OtherUserPIN;

            return Task.FromResult(Control(areaId, control, pin, true));
        }

        /// <summary>Whether a user with this PIN may operate the area.</summary>
        public Task<bool> VerifyUserPermissions(string pin, string areaId)
        {
            lock (sync)
            {
                return Task.FromResult(SystemReady && FindArea(areaId) != null && PinUser(pin, areaId) != null);
            }
        }

        public void Dispose()
        {
            lock (sync)
            {
                if (disposed)
                    return;

                disposed = true;

                SystemReady = false;

                StopWatching();

                reloadTimer?.Dispose();
                reloadTimer = null;

                foreach (Timer timer in exitDelays.Values)
                    timer.Dispose();

                exitDelays.Clear();
            }
        }

        private AreasActivityResponseDTO Control(string areaId, IRApiControlArea control, string pin, bool byPin)
        {
            string message;
            List<MonitorData> changes = new List<MonitorData>();

            lock (sync)
            {
                PanelArea area = FindArea(areaId);

                if (!SystemReady)
                    message = "Not logged in to the panel";
                else if (area == null)
                    message = string.Format("Area '{0}' not found", areaId);
                else if (control == null)
                    message = "No area control given";
                else if (byPin && PinUser(pin, areaId) == null)
                    message = string.Format("Invalid PIN for area '{0}'", area.Name);
                else
                    message = Apply(area, control, changes);
            }

            RaiseMonitor(changes);

            logger?.Event(LogEventLevel.Information, "Panel: " + message);

            return new AreasActivityResponseDTO { Response = new ActivityResponse { Message = message } };
        }

        // Called under the lock.
        private string Apply(PanelArea area, IRApiControlArea control, List<MonitorData> changes)
        {
            AreaPublicState target;
            string done;

            switch (control.AreaControlType)
            {
                case AreaControlTypes.ArmAway:
                    target = AreaPublicState.Armed;
                    done = "armed away";
                    break;
                case AreaControlTypes.ArmStay:
                    target = AreaPublicState.Armed | AreaPublicState.StayArmed;
                    done = "armed stay";
                    break;
                case AreaControlTypes.ArmSleep:
                    target = AreaPublicState.Armed | AreaPublicState.SleepArmed;
                    done = "armed sleep";
                    break;
                case AreaControlTypes.Disarmed:
                case AreaControlTypes.QuickDisarm:
                    target = AreaPublicState.Disarmed | AreaPublicState.ArmReady;
                    done = "disarmed";
                    break;
                default:
                    return string.Format("Area control {0} not supported", control.AreaControlType);
            }

            CancelExitDelay(area.Id);

            bool arming = (target & AreaPublicState.Armed) == AreaPublicState.Armed;

            if (arming && control.ExitDelay && exitDelayMs > 0)
            {
                SetState(area, (int)AreaPublicState.ExitDelay, changes);

                Timer timer = null;

                timer = new Timer(_ => ExitDelayElapsed(area.Id, timer, (int)target), null, Timeout.Infinite, Timeout.Infinite);

                exitDelays[area.Id] = timer;

                timer.Change(exitDelayMs, Timeout.Infinite);

                return string.Format("Area '{0}' exit delay started: {1} in {2} ms", area.Name, done, exitDelayMs);
            }

            SetState(area, (int)target, changes);

            return string.Format("Area '{0}' {1}", area.Name, done);
        }

        private void ExitDelayElapsed(string areaId, Timer timer, int target)
        {
            List<MonitorData> changes = new List<MonitorData>();

            lock (sync)
            {
                // Disposed, or replaced by a later control of the area.
                if (disposed || !exitDelays.TryGetValue(areaId, out Timer current) || current != timer)
                    return;

                exitDelays.Remove(areaId);

                timer.Dispose();

                PanelArea area = FindArea(areaId);

                if (area != null)
                    SetState(area, target, changes);
            }

            RaiseMonitor(changes);
        }

        // Called under the lock.
        private void CancelExitDelay(string areaId)
        {
            if (exitDelays.TryGetValue(areaId, out Timer timer))
            {
                exitDelays.Remove(areaId);

                timer.Dispose();
            }
        }

        // Called under the lock. Records a state change and the monitor update it gives.
        private void SetState(PanelArea area, int state, List<MonitorData> changes)
        {
            if (area.State == state)
                return;

            area.State = state;

            if (HardwareAreas.Areas.TryGetValue(area.Id, out AreaItem item))
                item.CurrentState = state;

            if (MonitorList.Contains(area.Id))
                changes.Add(new MonitorData { Id = area.Id, ReportingId = area.ReportingId, PublicState = state });
        }

        private void RaiseMonitor(List<MonitorData> changes)
        {
            foreach (MonitorData change in changes)
            {
                try
                {
                    MonitorUpdated?.Invoke(this, new InnerRangeMonitorEventArgs { ID = id, data = change });
                }
                catch (Exception ex)
                {
                    logger?.Exception(ex, "A MonitorUpdated handler failed for area {0}", change.Id);
                }
            }
        }

        // Called under the lock.
        private PanelArea FindArea(string areaId)
        {
            return areaId == null ? null : areas.FirstOrDefault(a => a.Id == areaId);
        }

        // Called under the lock.
        private PanelUser PinUser(string pin, string areaId)
        {
            if (string.IsNullOrEmpty(pin))
                return null;

            return users.FirstOrDefault(u => u.Pin == pin && u.MayOperate(areaId));
        }

        // Called under the lock.
        private AreasSummary BuildSummary()
        {
            AreasSummary summary = new AreasSummary();

            foreach (PanelArea area in areas)
            {
                summary.Areas[area.Id] = new AreaItem
                {
                    EntityInfo = new EntityInfo { Id = area.Id, Name = area.Name, ReportingID = area.ReportingId },
                    CurrentState = area.State
                };
            }

            return summary;
        }

        #region Data file watching

        // Called under the lock.
        private void StartWatching()
        {
            if (watcher != null)
                return;

            if (reloadTimer == null)
                reloadTimer = new Timer(_ => Reload(), null, Timeout.Infinite, Timeout.Infinite);

            string fullPath = Path.GetFullPath(panelFile);

            watcher = new FileSystemWatcher(Path.GetDirectoryName(fullPath), Path.GetFileName(fullPath))
            {
                NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.Size | NotifyFilters.FileName | NotifyFilters.CreationTime
            };

            watcher.Changed += OnFileEvent;
            watcher.Created += OnFileEvent;
            watcher.Renamed += OnFileEvent;

            watcher.EnableRaisingEvents = true;
        }

        // Called under the lock.
        private void StopWatching()
        {
            if (watcher != null)
            {
                watcher.EnableRaisingEvents = false;

                watcher.Dispose();

                watcher = null;
            }
        }

        private void OnFileEvent(object sender, FileSystemEventArgs e)
        {
            ScheduleReload();
        }

        // A burst of notifications (an editor's several writes) gives one read once it is quiet.
        private void ScheduleReload()
        {
            lock (sync)
            {
                if (!disposed)
                    reloadTimer?.Change(ReloadDebounceMs, Timeout.Infinite);
            }
        }

        private void Reload()
        {
            // One read at a time, so that an older read (slowed by retries) never lands after a newer one.
            lock (reloadSync)
            {
                ReloadOnce();
            }
        }

        private void ReloadOnce()
        {
            PanelData data;

            try
            {
                data = PanelData.Read(panelFile);
            }
            catch (Exception ex)
            {
                logger?.Exception(ex, "Panel data file {0} could not be read again", panelFile);

                return;
            }

            List<MonitorData> changes = new List<MonitorData>();
            List<InnerRangeActivityEventArgs> activity = new List<InnerRangeActivityEventArgs>();

            lock (sync)
            {
                if (disposed || !SystemReady)
                    return;

                panelAddress = data.Address;

                users = data.Users;

                foreach (PanelArea fileArea in data.Areas.Where(a => !string.IsNullOrEmpty(a.Id)))
                {
                    PanelArea area = FindArea(fileArea.Id);

                    if (area == null)
                    {
                        // An area added to the panel.
                        area = new PanelArea { Id = fileArea.Id, State = fileArea.State };

                        areas.Add(area);

                        if (monitor == MonitorRequired.True)
                            MonitorList.Add(area.Id);
                    }

                    area.Name = fileArea.Name;
                    area.ReportingId = fileArea.ReportingId;

                    // Only a state edited in the file counts: one set through the API since stays as it is otherwise.
                    if (!fileStates.TryGetValue(fileArea.Id, out int before) || before != fileArea.State)
                    {
                        fileStates[fileArea.Id] = fileArea.State;

                        CancelExitDelay(area.Id);

                        SetState(area, fileArea.State, changes);
                    }
                }

                // Fewer lines than seen: the log was rewritten, and nothing in it is new.
                if (data.Activity.Count > activitySeen)
                {
                    foreach (IGrouping<string, PanelActivity> lines in data.Activity.Skip(activitySeen).Where(a => a != null).GroupBy(a => a.AreaId))
                    {
                        activity.Add(new InnerRangeActivityEventArgs
                        {
                            UnityIdentifier = lines.Key,
                            Messages = lines.Select(a => (object)a.Message).ToList()
                        });
                    }
                }

                activitySeen = data.Activity.Count;
            }

            RaiseMonitor(changes);

            foreach (InnerRangeActivityEventArgs args in activity)
            {
                try
                {
                    ActivityUpdated?.Invoke(this, args);
                }
                catch (Exception ex)
                {
                    logger?.Exception(ex, "An ActivityUpdated handler failed for area {0}", args.UnityIdentifier);
                }
            }
        }

        #endregion

        private static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);

            return string.IsNullOrWhiteSpace(value) ? fallback : value;
        }
    }
}
