/*
 * Helpers shared by the generic work engine: an optional per-page pass that swaps each result's
 * jump URL for the searcher's resolved URL, mapping of search results into stored rank rows
 * stamped with this engine's id and name, a cancellable randomised pause, and searcher creation.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using RankTracker.Core.Engine;
using RankTracker.Core.Searcher;
using AutoMapper;

namespace RankTracker.Ui.Engine
{
	public  partial class  WorkEngineImpl<TSearcher, TConfig, TConfigControl> : ConfigEngineImpl<TConfig, TConfigControl>
		 where TSearcher : IRankSearcher
		 where TConfig : IConfig
		 where TConfigControl : IConfigControl
	{
		protected virtual void UpdateRankDataPrePage(TSearcher searcher, RankInfo[] rankInfos, TConfig config, int currentPage)
		{
			if (config.DecodeJumpUrl)
			{
				Array.ForEach(
					rankInfos,
					rankInfo =>
					{
						// A failed decode is caught inside DecodeJumpUrl, so the URL stays as it
						// was and the remaining results on the page are still processed.
						DecodeJumpUrl(searcher, rankInfo, config);
					});
			}
		}

		protected void DecodeJumpUrl(TSearcher searcher, RankInfo rankInfo, TConfig config)
		{
			try
			{
				rankInfo.Url = searcher.GetOriginUrl(rankInfo.Url);
			}
			catch (Exception ex)
			{
				var message = string.Format("解析{0}跳转链接失败", EngineName);
				PostLoggingMessage(message, ex);
			}
		}

		protected virtual RankData[] UpdateRankData(IEnumerable<RankInfo> rankinfoList, TConfig config)
		{
			// A new AutoMapper configuration is built on every call; the map copies matching
			// RankInfo properties, and engine id and name are then filled in per row.
			var mapper = new MapperConfiguration(cfg => cfg.CreateMap<RankInfo, RankData>()).CreateMapper();
			var rankDatas = mapper.Map<IEnumerable<RankInfo>, RankData[]>(rankinfoList);
			Array.ForEach(rankDatas, data =>
				{
					data.EngineId = EngineId;
					data.EngineName = EngineName;
				});
			return rankDatas;
		}

		void SleepTime(double minTime, double maxTime, CancellationToken token)
		{
			if (minTime <= 0 && maxTime <= 0)
				return;
			// Abs allows the bounds in either order: min 5 and max 2 give offset 3, so the pause
			// falls between 5 and 8 seconds.
			var offsetTime = Math.Abs(maxTime - minTime);
			double sleepTime;
			if (offsetTime <= 0)
			{
				sleepTime = minTime;
			}
			else
			{
				var random = new Random(Guid.NewGuid().GetHashCode());
				sleepTime = minTime + random.NextDouble() * offsetTime;
			}
			// A negative minimum can still yield a non-positive draw, for example min -1 and max
			// 3, which gives a range from -1 to 3; such draws skip the pause.
			if (sleepTime <= 0)
				return;
			var endTime = DateTime.Now.AddSeconds(sleepTime);

			// Sleeping in 300 ms steps lets cancellation throw within about 300 ms, and any
			// positive pause lasts at least one step.
			do
			{
				Thread.Sleep(300);
				token.ThrowIfCancellationRequested();
			} while (DateTime.Now <= endTime);
		}

		protected virtual TSearcher CreateSearcher(string keyword, TConfig config)
		{
			// TSearcher must have a public parameterless constructor, or CreateInstance throws.
			var searcher = Activator.CreateInstance<TSearcher>();
			searcher.Keyword = keyword;
			return searcher;
		}
	}
}
