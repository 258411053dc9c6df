using System;
using System.Diagnostics;

namespace X.CommLib.Miscellaneous
{
    /// <summary>
    /// 计时器：在控制台输出每个阶段及总共所用的时间
    /// </summary>
    public class StopWatcher
    {
        private readonly string _name;
        private readonly Stopwatch _watch = new Stopwatch();
        private TimeSpan _last;

        public StopWatcher(string name)
        {
            _name = name;
        }

        public void Start(string message)
        {
            _last = TimeSpan.Zero;
            _watch.Restart();
            Console.WriteLine($"[{_name}] {message}");
        }

        /// <summary>
        /// 记录从上次记录到现在所用的时间
        /// </summary>
        public void Recode(string message)
        {
            TimeSpan now = _watch.Elapsed;
            Console.WriteLine($"[{_name}] {message}：{(now - _last).TotalMilliseconds:0.###} ms");
            _last = now;
        }

        public void Stop(string message)
        {
            _watch.Stop();
            Console.WriteLine($"[{_name}] {message}：共 {_watch.Elapsed.TotalMilliseconds:0.###} ms");
        }
    }
}
