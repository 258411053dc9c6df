/*
 * Provides two kinds of helper: polling loops and RunThread overloads. The polling loops call a
 * check function repeatedly on the calling thread, sleeping between tries, until it succeeds or a
 * deadline passes. RunThread starts a new thread, joins it, and rethrows on the calling thread any
 * exception the work raised, so the call behaves like a direct call made on another thread. The
 * shorter overloads wrap their delegates into the parameterized RunThread or the generic
 * RunFunction.
 */
using System;
using System.Threading;

namespace X.CommLib.Threader
{
    /// <summary>-----------------------------------------------------------------
    /// <para>简易线程</para>
    /// <para>这个类用来执行一个简易线程过程，它将所有需要精心控制的过程转换成用户（上层）容易理解的顺序调用过程。</para>
    /// </summary>
    public static class SimpleThread
    {

        public delegate T Function<out T>();



        public delegate T Function<out T, in TParam>(TParam param);


        /// <summary>
        /// Try-style delegate: returns true when it has produced a result in the out parameter.
        /// </summary>
        public delegate bool RunFunctionHandle<TResult>(out TResult result);

        public static void RunFunction(Function<bool> function, TimeSpan timeOut, TimeSpan? span = null)
        {
            // Passes an unused true as the parameter; the default pause of 500 ms applies, and
            // nothing reports whether the function succeeded or the time ran out.
            RunFunction((bool x) => function(), true, timeOut, span);
        }

        /// <summary>-----------------------------------------------------------------
        /// <para>从指定的无参函数返回指定的结果，并执行线程会等待指定的时间来获取指定的结果，如果不能获取结果，函数将会返回失败状态，并返回一个默认的结果。</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <typeparam name="TResult">函数结果类型</typeparam>
        /// <param name="func">请求的结果的函数，如果执行成功并指定结果，这个方法会返回True，否则会返回False</param>
        /// <param name="result">函数从<paramref name="func"/>返回的结果</param>
        /// <param name="timeOut"></param>
        /// <param name="span">线程轮询时间间隔，如果为Null，将默认此参数为300毫秒</param>
        /// <returns>函数返回成功是否正常执行获取到数据</returns>
        public static bool RunFunctionWithReturn<TResult>(RunFunctionHandle<TResult> func, out TResult result, TimeSpan timeOut, TimeSpan? span = null)
        {
            // The pause between tries defaults to 300 ms.
            TimeSpan delay = span ?? TimeSpan.FromMilliseconds(300);
            DateTime deadLine = DateTime.Now.Add(timeOut);

            while (true)
            {
                // The function runs at least once, even with a zero or negative timeout, and
                // result always holds what the last call wrote.
                bool success = func(out result);
                if (success)
                {
                    return true;
                }

                // The deadline is checked only after a failure, so one more try can start after
                // it. Example: with a timeout of 1 s and a pause of 300 ms, tries run at about 0,
                // 0.3, 0.6, 0.9 and 1.2 s, then false is returned.
                if (DateTime.Now > deadLine)
                {
                    break;
                }

                Thread.Sleep(delay);
            }
            return false;
        }

        /// <summary>-----------------------------------------------------------------
        /// <para>从指定的无参函数返回指定的结果，并执行线程会等待指定的时间来获取指定的结果，如果不能获取结果，函数将会返回失败状态。</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="func">请求的结果的函数，如果执行成功并指定结果，这个方法会返回True，否则会返回False</param>
        /// <param name="timeOut"></param>
        /// <param name="span">线程轮询时间间隔，如果为Null，将默认此参数为300毫秒</param>
        /// <returns>函数返回成功是否正常执行获取到数据</returns>
        public static bool RunFunctionWithReturn(Func<bool> func, TimeSpan timeOut, TimeSpan? span = null)
        {
            bool result;
            // The out value and the success flag are the same bool, so success means the function
            // returned true.
            return RunFunctionWithReturn((out bool value) =>
            {
                value = func();
                return value;
            }, out result, timeOut, span);
        }


        /// <summary>-----------------------------------------------------------------
        /// <para>从指定的无参函数返回指定的结果，并执行线程会等待指定的时间来获取指定的结果，如果不能获取结果，函数将会返回失败状态，并返回一个默认的结果。</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <typeparam name="T">没有返回值的函数的参数类型</typeparam>
        /// <param name="function"></param>
        /// <param name="param"></param>
        /// <param name="timeOut"></param>
        /// <param name="span">线程轮询时间间隔，如果为Null，将默认此参数为500毫秒</param>
        public static void RunFunction<T>(Function<bool, T> function, T param, TimeSpan timeOut,
            TimeSpan? span = null)
        {
            TimeSpan delay = span ?? TimeSpan.FromMilliseconds(500);
            DateTime deadLine = DateTime.Now.Add(timeOut);

            // The deadline is checked before each try, so with a zero or negative timeout the
            // function is never called. Example: with a timeout of 2 s and a pause of 500 ms,
            // tries run at about 0, 0.5, 1.0 and 1.5 s, plus the time each call takes.
            while (DateTime.Now < deadLine)
            {
                bool success = function(param);
                if (success)
                {
                    return;
                }

                Thread.Sleep(delay);
            }
        }

        /// <summary>-----------------------------------------------------------------
        /// <para>启动简易线程</para>
        /// <para>这是一个上层改动不大的简易线程封装类，其可以快速启动一个新线程，并等待返回其结果，如果线程中出现任何异常，在该方法调用的地方</para>
        /// <para>可以捕捉到。</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="func">需要执行的线程的函数</param>
        /// <typeparam name="TOut">函数返回的数据类型</typeparam>
        /// <returns>返回当前线程执行指定方法所确定的结果</returns>
        public static TOut RunThread<TOut>(RunSimpleThreadFunc<TOut> func)
        {
            // Passes null as the parameter, which the wrapper ignores.
            return RunThread((object param) => func(), null);
        }

        public delegate void RunSimpleThreadFunc();

        /// <summary>-----------------------------------------------------------------
        /// <para>启动简易线程</para>
        /// <para>这是一个上层改动不大的简易线程封装类，其可以快速启动一个新线程，并等待其执行结束，如果线程中出现任何异常，在该方法调用的地方</para>
        /// <para>可以捕捉到。</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="func">需要执行的线程的函数</param>
        public static void RunThread(RunSimpleThreadFunc func)
        {
            // The true result is discarded, while exceptions still propagate to the caller.
            RunThread<bool>(() =>
            {
                func();
                return true;
            });
        }

        /// <summary>-----------------------------------------------------------------
        /// <para>启动简易线程</para>
        /// <para>这是一个上层改动不大的简易线程封装类，其可以快速启动一个新线程，并等待返回其结果，如果线程中出现任何异常，在该方法调用的地方</para>
        /// <para>可以捕捉到。</para>
        /// <para>这个类仅仅是为新线程调用一个带参函数，并等待这个函数的执行结果。</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <typeparam name="TOut">线程过程的结果类型</typeparam>
        /// <typeparam name="TParam">线程过程的参数类型</typeparam>
        /// <param name="func">请求线程执行的过程</param>
        /// <param name="param">给线程过程传入的参数</param>
        /// <returns>线程过程返回的结果</returns>
        public static TOut RunThread<TOut, TParam>(RunSimpleThreadFunc<TOut, TParam> func, TParam param)
        {
            // Both variables are captured by the thread lambda: the worker writes them, and the
            // caller reads them only after Join.
            TOut result = default(TOut);
            Exception err = null;

            Thread thread = new Thread(() =>
            {
                try
                {
                    result = func(param);
                }
                catch (Exception e)
                {
                    // Catching every exception here keeps it from ending the process as an
                    // unhandled thread exception; it is rethrown below instead.
                    err = e;
                }

            });
            thread.Start();
            // Blocks the calling thread until the worker finishes, with no timeout.
            thread.Join();

            if (err != null)
            {
                // Rethrows the same exception object on the caller's thread.
                throw err;
            }

            return result;
        }


        public delegate TOut RunSimpleThreadFunc<out TOut>();


        public delegate TOut RunSimpleThreadFunc<out TOut, in TParam>(TParam param);

    }
}
