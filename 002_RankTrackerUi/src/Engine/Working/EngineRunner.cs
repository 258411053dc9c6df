/*
 * Runs a set of rank engines over their own keyword lists and reports progress. Engines and
 * keywords are kept in a concurrent map, where adding the same engine again replaces its list. Run
 * passes every engine to TaskWorkHelper, along with the stop callback. Each engine run walks its
 * keywords, fetches rank data, writes it to RankStore and raises log and progress events, and Run
 * returns one WorkReport per engine. RankStore and the log and progress handlers should be set
 * before Run is called.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RankTracker.Core.Engine;
using RankTracker.Ui.Datas;
using X.CommLib.Threader;
namespace RankTracker.Ui.Engine.Working
{
	public class EngineRunner
	{

		public IDictionary<IEngine, string[]> KeyWords
		{
			get
			{
				// The getter returns a copy, so changing the result doesn't change the runner; the
				// setter only adds or replaces engines and never removes the ones already present.
				return keyWordDictionary.ToDictionary(item => item.Key, item => item.Value);
			}
			set
			{
				AddSearchKeywords(value);
			}
		}

		public event EventHandler<WorkProgressEventArgs> OnWorkProgressEvent;
		public event EventHandler<WorkLogEventArgs> OnWorkLogEvent;
		public Func<bool> NeedStopCallBackFunc { get; set; }

		public RankStore RankStore { get; set; }

		readonly ConcurrentDictionary<IEngine, string[]> keyWordDictionary = new ConcurrentDictionary<IEngine, string[]>();


		public IEngine[] Engines
		{
			get
			{
				return keyWordDictionary.Keys.ToArray();
			}
		}

		public void AddEngineAndKeywords(IEngine[] engines, string[] keywords)
		{
			foreach (var item in engines)
			{
				AddSearchKeywords(item, keywords);
			}
		}

		internal void Test()
		{
			// Hand-run check that loads a test config, runs every loaded engine and prints the
			// logs and reports to the console.
			var config = ConfigStore.TestCreateConfigStore();
			var engines = EngineFactory.LoadWorkEngines(config);

			var rankStore = RankStore.CreateRankStore(config.DataBasePath);
			var keywords = config.GetKeywrods();

			var engineRunner = new EngineRunner() { RankStore = rankStore };
			engineRunner.AddEngineAndKeywords(engines, keywords);
			engineRunner.OnWorkLogEvent += (sender, args) =>
			{
				Console.WriteLine(args.Message);
			};
			var works = engineRunner.Run();
			foreach (var item in works)
			{
				Console.WriteLine(item.ToString());
				Console.WriteLine();
			}
		}

		public void AddSearchKeywords(IEngine engine, string[] keywords)
		{
			if (engine == null)
			{
				throw new ArgumentException("没有指定引擎编号", "engine");
			}
			// The factory ignores the old list, so a repeated engine takes the newest keywords
			// rather than a merge.
			Func<IEngine, string[], string[]> updateValueFactory = (key, words) =>
				 {
					 return keywords;

				 };
			keyWordDictionary.AddOrUpdate(engine, keywords, updateValueFactory);
		}

		public void AddSearchKeywords(IDictionary<IEngine, string[]> keywrods)
		{
			foreach (var item in keywrods)
			{
				AddSearchKeywords(item.Key, item.Value);
			}
		}

		public WorkReport[] Run()
		{
			var engines = this.Engines;
			var rankStore = RankStore;
			// Keys.ToArray never returns null, so in practice this rejects a runner with no
			// engines added.
			if (engines == null || engines.Length == 0)
			{
				throw new ApplicationException("没有指定查询引擎");
			}
			SendLogEvent(null, "准备开始启用查询");
			var workReports = new List<WorkReport>();
			// Reports are collected in a shared list that each engine run adds to through
			// CreateWorkReport.
			var helper = new TaskWorkHelper();

			Func<IEngine, CancellationToken, WorkReport> taskFunc = (engine, token) =>
				{
					return EngineRunFunc(engine, rankStore, workReports, token);
				};

			helper.RunTaskWorks(taskFunc, engines, engines.Length, 1, NeedStopCallback);

			return workReports.ToArray();
		}

		WorkReport EngineRunFunc(IEngine engine, RankStore rankStore, List<WorkReport> workReports, CancellationToken token)
		{
			// Engine logs are forwarded with this engine's id and name attached; the handler is
			// removed in finally so that later runs don't stack duplicate subscriptions.
			LoggingEventHandler loggingHandler = (sender, args) =>
			{
				ForwardLog(engine, args.Message, args.Error);
			};
			string[] keywords = GetSearchKeyWords(engine);
			var spanList = new List<TimeSpan>();
			var work = CreateWorkReport(workReports, engine.EngineName, keywords.Length);
			try
			{
				((X.CommLib.Logs.IWorkLoggingInterface)engine).OnLogginEvent += loggingHandler;

				//搜索关键词

				int keywordcount = keywords.Length;
				var remainTime = CountRemainTime(keywordcount, spanList);
				SendProgressEvent(engine, 0, keywordcount, remainTime, "开始工作");
				for (int i = 0; i < keywordcount; i++)
				{
					// Cancellation is only checked between keywords, and the partial report is
					// returned with a stop message but no final progress event.
					if (token.IsCancellationRequested)
					{
						work.FinishedTime = DateTime.Now;
						work.Message = "用户中止";
						return work;
					}
					var keyword = keywords[i];
					var startTime = DateTime.Now;
					remainTime = CountRemainTime(keywordcount - i, spanList);
					string logMessage;
					Exception error;
					try
					{
						SendProgressEvent(engine, i, keywordcount, remainTime, string.Format("正在处理关键词'{0}'", keyword));

						// The third argument is true for every keyword except the first.
						var rankDatas = engine.GetRankInfos(keyword, token, i != 0);

						rankStore.AddRankInfos(rankDatas);
						work.KeywordSuccessful++;
						logMessage = string.Format("关键词'{0}'处理完成", keyword);
						error = null;
					}
					catch (Exception ex)
					{
						work.KeywordFailed++;
						logMessage = string.Format("处理关键词'{0}'发生错误，{1}", keyword, ex.Message);
						error = ex;
					}
					var finishedTime = DateTime.Now;
					spanList.Add(finishedTime - startTime);
					remainTime = CountRemainTime(keywordcount - i - 1, spanList);
					// Progress is sent twice per keyword: with i before the fetch and with i + 1
					// after it, so the last of these reaches 100 percent.
					SendProgressEvent(engine, i + 1, keywordcount, remainTime, logMessage, error);
				}
				SendProgressEvent(engine, keywordcount, keywordcount, TimeSpan.Zero, "工作完成");
				work.FinishedTime = DateTime.Now;
				work.Message = "搜索完成";
				return work;

			}
			finally
			{
				((X.CommLib.Logs.IWorkLoggingInterface)engine).OnLogginEvent -= loggingHandler;
			}

		}

		string[] GetSearchKeyWords(IEngine engine)
		{
			string[] wordArry;
			keyWordDictionary.TryGetValue(engine, out wordArry);
			// An engine with no entry, or with a null list stored, gets an empty array, so the
			// loop simply does not run.
			return wordArry ?? new string[0];
		}

		TimeSpan CountRemainTime(int length, List<TimeSpan> timeSpans)
		{
			if (length <= 0)
				return TimeSpan.Zero;
			// With no timings yet, 10 seconds per keyword is assumed.
			if (timeSpans.Count <= 0)
				return TimeSpan.FromSeconds(10 * length);
			double totalSeconds = timeSpans.ConvertAll(item => item.TotalSeconds).Sum();
			// Remaining time uses the average so far: if three keywords took 4, 6 and 5 seconds
			// and two remain, the average is 5, which gives 10 seconds.
			return TimeSpan.FromSeconds(length * totalSeconds / timeSpans.Count);
		}

		WorkReport CreateWorkReport(List<WorkReport> workReports, string engineName, int keywordCount)
		{
			var engineWork = new WorkReport()
			{
				EngineName = engineName,
				StartTime = DateTime.Now,
				KeywordCount = keywordCount,
				KeywordSuccessful = 0,
				KeywordFailed = 0,
				Message = string.Empty
			};

			// The list is locked because several engine runs can add reports to it at the same
			// time.
			lock (workReports)
			{
				workReports.Add(engineWork);
			}
			return engineWork;
		}

		void ForwardLog(IEngine engine, string message, Exception exception)
		{
			SendLogEvent(engine, message, exception);
		}



		public void SendLogEvent(IEngine engine, string message, Exception exception = null)
		{
			// Copying the delegate means a handler that is removed between the null check and the
			// call cannot cause a null invocation.
			var handler = OnWorkLogEvent;
			if (handler == null)
				return;
			var engineId = engine == null ? string.Empty : engine.EngineId;
			var engineName = engine == null ? string.Empty : engine.EngineName;
			var args = new WorkLogEventArgs()
			{
				EngineId = engineId,
				EngineName = engineName,
				Message = message,
				Error = exception
			};
			handler(this, args);
		}

		void SendProgressEvent(IEngine engine, int current, int amount, TimeSpan remain, string message, Exception exception = null)
		{
			// The message is logged even when no progress handler is attached.
			SendLogEvent(engine, message, exception);
			var handler = OnWorkProgressEvent;
			if (handler == null)
				return;
			double progressValue = 0;
			// Percent is clamped to the range 0 to 100: 3 of 4 gives 75, and an amount of 0 gives
			// 0.
			if (amount <= 0 || current <= 0)
			{
				progressValue = 0;
			}
			else if (current > amount)
			{
				progressValue = 100;
			}
			else
			{
				progressValue = 100d * current / amount;
			}
			var args = new WorkProgressEventArgs()
			{
				EngineId = engine.EngineId,
				EngineName = engine.EngineName,
				Current = current,
				Amount = amount,
				Percent = progressValue,
				Remain = remain,
				Message = message
			};
			handler(this, args);
		}
		bool NeedStopCallback()
		{
			var callbackFunc = NeedStopCallBackFunc;
			// If no callback is set, the runner is never asked to stop.
			return (callbackFunc != null && callbackFunc());
		}
	}
}
