/*
 * Runs named actions on a repeating timer whose Interval is given in minutes, skipping a tick
 * while the previous run of the same task is still going. Each run is logged and stamps
 * LastExecute, and its exceptions are caught and logged so the timer keeps firing.
 * ScheduledTaskManager keeps tasks in a static dictionary keyed by Name, where adding an existing
 * name replaces the old entry. It starts or stops every pooled task in one call.
 */
using System;
using System.Collections.Generic;

using System.Timers;
using System.Threading;

namespace QueuingSystem.Common.Utils
{
    public class ScheduledTask
    {

        private Action _action;

        private System.Timers.Timer _timer;

        /// <summary>
        /// 1 while the action runs, 0 otherwise. It is changed only through Interlocked, so ticks
        /// on different thread-pool threads see a consistent value.
        /// </summary>
        private int isExecuting = 0;

        public ScheduledTask()
        {
            this.Enabled = false;
        }

        public ScheduledTask(string name, double interval, Action action)
        {
            this.Name = name;
            this.Interval = interval;
            this._action = action;
            this.Enabled = false;
        }

        public void Start()
        {
            try
            {
                LogHelper.Info("启动定时计划:{0}，间隔：{1}分钟 ", Name, Interval);
                this._timer = new System.Timers.Timer();
                // The _timer.Start() call below enables the timer whatever Enabled holds, so
                // Enabled does not keep a task from running.
                this._timer.Enabled = this.Enabled;
                // Converts minutes to milliseconds; for example, Interval 5 gives 300000 ms. The
                // first run comes one interval after Start.
                this._timer.Interval = Interval * 1000 * 60;
                this._timer.Elapsed += (s, e) =>
                {
                    // Exchange returns the old flag. A 0 means no run is active and this tick
                    // claims it; a 1 means an earlier tick's action is still running, so this tick
                    // is skipped.
                    if (Interlocked.Exchange(ref isExecuting, 1) == 0)
                    {
                        LogHelper.Info("执行计划任务:{0} ", Name);
                        this.LastExecute = DateTime.Now;
                        try
                        {
                            if (this._action != null)
                            {
                                _action();
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Info("执行计划任务发生异常:{0} ", ex.Message);
                            LogHelper.Error(ex);
                        }
                        finally
                        {
                            // Reset in finally, so an exception from the action does not block
                            // later ticks.
                            Interlocked.Exchange(ref isExecuting, 0);
                        }

                    }
                    else
                    {
                        LogHelper.Info("计划任务:{0}正在被执行，本次跳过处理。 ", Name);
                    }

                };
                this._timer.Start();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        public string Name { get; set; }

        public double Interval { get; set; }

        public bool Enabled { get; set; }

        public DateTime LastExecute { get; set; }


        public void Stop()
        {
            try
            {
                // Calling Stop before Start leaves _timer null, and the resulting exception is
                // caught and logged.
                this._timer.Stop();
                this._timer.Close();
                this._timer = null;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }

        }


    }

    public class ScheduledTaskManager
    {
        static Dictionary<String, ScheduledTask> Pool = new Dictionary<string, ScheduledTask>();



        /// <summary>
        /// 获取所有计划任务。
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<ScheduledTask> GetTasks()
        {
            return Pool.Values;
        }

        public static void Add(ScheduledTask task)
        {
            // A task with the same Name replaces the older one in the pool; the older task is not
            // stopped here.
            if (Pool.ContainsKey(task.Name))
            {
                Pool.Remove(task.Name);
            }
            Pool.Add(task.Name, task);
        }

        public static void Add(String name, double interval, System.Action action)
        {
            Add(new ScheduledTask(name, interval, action));
        }

        public static void Start()
        {
            // Enumerates the pool's keys, so calling Add during Start or Stop would make the
            // enumeration throw.
            foreach (var key in Pool.Keys)
            {
                var task = Pool[key];
                task.Start();
            }
        }

        public static void Stop()
        {
            foreach (var key in Pool.Keys)
            {
                var task = Pool[key];
                task.Stop();
            }
        }


    }
}
