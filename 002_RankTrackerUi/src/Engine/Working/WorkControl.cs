/*
 * Runs the keyword rank search on a BackgroundWorker and shows each engine's progress as a row in
 * a grid. Start launches the worker, which adds one row per engine, builds an EngineRunner from
 * SearchParam and RankStore, and turns the runner's log and progress events into row updates and
 * log messages raised through OnLogginEvent. Stop asks for cancellation, which the runner sees by
 * polling a callback. When the worker ends, its result or error is stored and OnCompletedEvent
 * fires, after which GetWorkReports returns the reports or throws. SearchParam and RankStore must
 * be set before Start.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using RankTracker.Core.Engine;
using RankTracker.Ui.Datas;
using RankTracker.Ui.Utility;
using X.CommLib;
using X.CommLib.Logs;
using X.CommLib.Threader;

#endregion

namespace RankTracker.Ui.Engine.Working
{
    /// <summary>
    /// 工作面板
    /// </summary>
    public partial class WorkControl : XtraUserControl, IWorkLoggingInterface
    {
        /// <summary>
        /// One row per engine id, shown in the grid. Every lookup and insert goes through
        /// GetWorkStatus under a lock on this collection, because the runner's events may arrive
        /// off the UI thread.
        /// </summary>
        private readonly ObservableCollection<WorkStateItem> workStatuses = new ObservableCollection<WorkStateItem>();

        /// <summary>
        /// Runs once per type, before the first instance is built, so the shared font setting
        /// applies before any control is created.
        /// </summary>
        static WorkControl()
        {
            Utilities.SetExpressControlDefaultFont();
        }

        public WorkControl()
        {
            InitializeComponent();
            // Replaces the designer's BindingSource, so the grid reads this collection. Rows then
            // reach the grid through RealTimeSource, which takes updates raised off the UI thread.
            mainRealTimeSource.DataSource = workStatuses;
        }

        /// <summary>
        /// 工作报告
        /// </summary>
        public WorkReport[] WorkReports { get; set; }

        /// <summary>
        /// 完成时的错误
        /// </summary>
        public Exception LastException { get; set; }

        /// <summary>
        /// 是否可以关闭工作
        /// </summary>
        public bool CanClose
        {
            // The host form refuses to close while this is false, so the window stays open until
            // the worker has finished or been stopped.
            get { return !backgroundWorker.IsBusy; }
        }

        /// <summary>
        /// 搜索平台列表
        /// </summary>
        public IEngine[] Engines
        {
            // Derived from the keys of SearchParam, so it throws if SearchParam was never set.
            get { return SearchParam.Keys.ToArray(); }
        }

        /// <summary>
        /// 储存
        /// </summary>
        public RankStore RankStore { get; set; }

        #region IWorkLoggingInterface Members

        public event LoggingEventHandler OnLogginEvent;

        #endregion

        /// <summary>
        /// CancelAsync only raises CancellationPending. The run ends later, when the runner polls
        /// NeedStopCallBackFunc, and completion is still reported through OnCompletedEvent.
        /// </summary>
        public void Stop()
        {
            if (backgroundWorker.IsBusy)
            {
                backgroundWorker.CancelAsync();
            }
        }

        /// <summary>
        /// A call made while a run is in progress is ignored, so one control never runs two
        /// searches at once.
        /// </summary>
        public void Start()
        {
            if (!backgroundWorker.IsBusy)
            {
                backgroundWorker.RunWorkerAsync();
            }
        }

        public event EventHandler<EventArgs> OnCompletedEvent;

        /// <summary>
        /// 页面
        /// </summary>
        private void WorkControlLoad(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 要搜索的关键词表
        /// </summary>
        public IDictionary<IEngine, string[]> SearchParam { get; set; }

        private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            SendLog("开启查询后台线程");
            // Adds a row for every engine before any event arrives, so each engine is listed from
            // the start, even one that never reports.
            Array.ForEach(Engines, engine => GetWorkStatus(engine.EngineId, engine.EngineName));
            var runner = new EngineRunner
                {
                    RankStore = RankStore
                };
            runner.AddSearchKeywords(SearchParam);
            // Handlers are attached before Run, so no event from the run is missed.
            runner.OnWorkLogEvent += RunnerOnWorkLogEvent;
            runner.OnWorkProgressEvent += RunnerOnOnWorkProgressEvent;
            // The runner calls this to decide whether to stop. It reads the worker's flag, which
            // Stop sets.
            runner.NeedStopCallBackFunc = () => backgroundWorker.CancellationPending;
            // The return value becomes e.Result, which BackgroundWorkerRunWorkerCompleted casts to
            // WorkReport[]. Any other type leaves WorkReports null.
            e.Result = runner.Run();
            SendLog("查询后台线程完成");
        }

        private void RunnerOnOnWorkProgressEvent(object sender, WorkProgressEventArgs e)
        {
            // Events without an engine id get no row and are dropped here.
            WorkStateItem state = GetWorkStatus(e);
            if (state == null)
            {
                return;
            }
            state.Message = e.Message;
            // Convert.ToInt32 rounds half to even, so 42.5 shows as 42 and 43.5 as 44.
            state.Percent = Convert.ToInt32(e.Percent);
            state.RemainTime = ConvertRemainTime(e.Remain);
            // For example, Current 3 and Amount 10 show as "3/10".
            state.StateMessage = string.Format("{0}/{1}", e.Current, e.Amount);
        }

        /// <summary>
        /// Picks the largest unit whose total is strictly above 1, with at most two decimals. For
        /// 90 minutes, TotalDays is 0.0625 and TotalHours is 1.5, giving "1.5小时". Exactly one hour
        /// is not above 1 hour, so it falls through to "60分钟". 45 seconds gives "45秒".
        /// </summary>
        private string ConvertRemainTime(TimeSpan remain)
        {
            if (remain.TotalDays > 1)
            {
                return string.Format("{0:0.##}天", remain.TotalDays);
            }
            if (remain.TotalHours > 1)
            {
                return string.Format("{0:0.##}小时", remain.TotalHours);
            }
            if (remain.TotalMinutes > 1)
            {
                return string.Format("{0:0.##}分钟", remain.TotalMinutes);
            }
            return string.Format("{0:0.##}秒", remain.TotalSeconds);
        }

        private void RunnerOnWorkLogEvent(object sender, WorkLogEventArgs e)
        {
            // Every message is logged, even one whose engine has no row.
            SendLog(sender, e);
            WorkStateItem state = GetWorkStatus(e);
            if (state == null)
            {
                return;
            }
            state.Message = e.Message;
        }

        /// <summary>
        /// Joins the non-blank id, the non-blank name and the message with spaces. Id "e1", name
        /// "Alpha" and message "done" give "e1 Alpha done", and a blank id gives "Alpha done". The
        /// event's Error is passed along with the text.
        /// </summary>
        private void SendLog(object sender, WorkLogEventArgs e)
        {
            var list = new List<string>();
            if (!string.IsNullOrWhiteSpace(e.EngineId))
            {
                list.Add(e.EngineId);
            }
            if (!string.IsNullOrWhiteSpace(e.EngineName))
            {
                list.Add(e.EngineName);
            }
            list.Add(e.Message);
            SendLog(sender, string.Join(" ", list), e.Error);
        }

        private void SendLog(string message)
        {
            SendLog(this, message);
        }

        private void SendLog(object sender, string message, Exception exception = null)
        {
            NormalLogginger.PostLoggingMessage(OnLogginEvent, sender, message, exception);
        }

        /// <summary>
        /// Returns null for a null argument or a blank id, so callers skip the row update.
        /// </summary>
        private WorkStateItem GetWorkStatus(WorkLogEventArgs args)
        {
            if (args == null || string.IsNullOrWhiteSpace(args.EngineId))
            {
                return null;
            }
            return GetWorkStatus(args.EngineId, args.EngineName);
        }

        /// <summary>
        /// Finds a row by exact id or creates it. The name is taken only when the row is created,
        /// so a later event with a different name does not rename it.
        /// </summary>
        private WorkStateItem GetWorkStatus(string engineId, string engineName = null)
        {
            lock (workStatuses)
            {
                WorkStateItem state = workStatuses.FirstOrDefault(item => item.EngineId == engineId);
                if (state == null)
                {
                    state = new WorkStateItem
                        {
                            EngineId = engineId,
                            EngineName = engineName,
                            Percent = 0,
                            Message = string.Empty
                        };
                    workStatuses.Add(state);
                }
                return state;
            }
        }

        /// <summary>
        /// On error the reports are set to null and only LastException is kept. Subscribers are
        /// told in both cases and read the outcome through GetWorkReports.
        /// </summary>
        private void BackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Exception ex = e.Error;
            LastException = ex;
            WorkReports = ex == null ? e.Result as WorkReport[] : null;
            EventHandler<EventArgs> handle = OnCompletedEvent;
            if (handle != null)
            {
                handle(this, new EventArgs());
            }
        }

        /// <summary>
        /// Reports take priority over a stored exception. With neither set, such as before any run
        /// has finished, it throws ApplicationException.
        /// </summary>
        public WorkReport[] GetWorkReports()
        {
            WorkReport[] reports = WorkReports;
            if (reports != null)
            {
                return reports;
            }
            Exception ex = LastException;
            if (ex != null)
            {
                throw ex;
            }
            throw new ApplicationException("没有得到查询结果");
        }

        #region Nested type: WorkStateItem

        /// <summary>
        /// One grid row. Only RemainTime, StateMessage, Percent and Message raise PropertyChanged.
        /// EngineId and EngineName are set once when GetWorkStatus creates the row.
        /// </summary>
        public class WorkStateItem : INotifyPropertyChanged
        {
            #region Properties

            #region Message

            private string message;

            public string RemainTime
            {
                get { return remainTime; }
                set
                {
                    remainTime = value;
                    OnPropertyChanged();
                }
            }

            public string StateMessage
            {
                get { return stateMessage; }
                set
                {
                    stateMessage = value;
                    OnPropertyChanged();
                }
            }

            public string EngineId { get; set; }
            public string EngineName { get; set; }

            public int Percent
            {
                get { return percent; }
                set
                {
                    percent = value;
                    OnPropertyChanged();
                }
            }

            public string Message
            {
                get { return message; }
                set
                {
                    message = value;
                    OnPropertyChanged();
                }
            }

            #endregion

            #endregion

            public event PropertyChangedEventHandler PropertyChanged;
            private int percent;
            private string remainTime;
            private string stateMessage;

            public override string ToString()
            {
                return string.Join(" # ", EngineName, Percent, message);
            }

            /// <summary>
            /// CallerMemberName fills in the calling property's name. Copying the handler to a
            /// local first avoids a race with a subscriber being removed between the null check and
            /// the call.
            /// </summary>
            protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
        #endregion

        /// <summary>
        /// Wired by the designer for the progress column. Leaves the displayed text unchanged.
        /// </summary>
        private void RepositoryItemProgressBarCustomDisplayText(object sender, DevExpress.XtraEditors.Controls.CustomDisplayTextEventArgs e)
        {
        }

        /// <summary>
        /// Wired by the designer for the grid view. Leaves every cell's text unchanged.
        /// </summary>
        private void DefaultGridViewCustomColumnDisplayText(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e)
        {
        }
    }
}
