/*
 * Runs WPF elements on their own STA threads and lets other threads reach them. Create starts a
 * thread that builds the element, registers it in Dispatchers under a new Guid and hosts it in a
 * HostVisual. BeginInvoke later looks up that Guid and runs work on the element's dispatcher.
 * Threads records every started thread so Dispose can abort them, and the extension methods search
 * the visual tree upward or breadth-first downward.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;

namespace QueuingSystem.Common.Utils
{
    /// <summary>
    /// 线程窗体助手
    /// </summary>
    public static class VisualHelper
    {
        /// <summary>
        /// Stays null until the first AddDispatcher call; entries are never removed.
        /// </summary>
        public static ConcurrentDictionary<Guid, FrameworkElement> Dispatchers { get; set; }

        /// <summary>
        /// Each registered thread is aborted and any error from Abort is ignored; the dictionary
        /// keeps its entries afterwards.
        /// </summary>
        public static void Dispose()
        {
            if (Threads != null)
            {
                foreach (var thread in Threads.Values) {
                    try
                    {
                        thread.Abort();
                    } catch
                    {

                    }
                }
            }
        }

        public static ConcurrentDictionary<Guid,Thread> Threads { get; set; }

        /// <summary>
        /// 向窗体线程发派任务
        /// </summary>
        /// <typeparam name="T">窗体类型参数</typeparam>
        /// <param name="g">窗体唯一标识</param>
        /// <param name="action">派发耗时任务</param>
        public static void BeginInvoke<T>(Guid g, Action<T> action)
            where T : FrameworkElement
        {
            FrameworkElement element = null;
            // Dispatchers must already exist, which needs at least one earlier Create or
            // AddDispatcher call; an unknown Guid does nothing.
            Dispatchers.TryGetValue(g, out element);
            if (element != null)
            {
                // Dispatcher.Invoke is synchronous, so the caller blocks until the action has run
                // on the element's thread. The element is passed through an as cast, so an element
                // of a different type reaches the action as null.
                element.Dispatcher.Invoke((Action)delegate
                {
                    if (action != null)
                    {
                        action.Invoke(element as T);
                    }
                }, new object[0]);
            }
        }

        /// <summary>
        /// 创建一个线程窗体
        /// </summary>
        /// <typeparam name="T">窗体类型参数</typeparam>
        /// <param name="action">窗体初始化委托</param>
        /// <returns></returns>
        public static HostVisual Create<T>(Action<T, Guid> action = null)
            where T : FrameworkElement, new()
        {
            // The event lets Create wait until the worker thread has built the element and
            // attached it to hostVisual.
            AutoResetEvent notify = new AutoResetEvent(false);
            HostVisual hostVisual = new HostVisual();

            // 创建窗体线程
            var thread = new Thread((_) => WorkerThread(hostVisual, notify, action));

            // 启动线程
            thread.SetApartmentState(ApartmentState.STA);
            // WPF elements need the STA apartment set just above. As a background thread, this
            // thread does not keep the process alive.
            thread.IsBackground = true;
            thread.Start();

            // 将线程添加到线程列表里面
            AddThread(thread);

            // Blocks until WorkerThread calls notify.Set, so the returned HostVisual already has
            // its root visual and action has already received its Guid.
            notify.WaitOne();    // 等待窗体渲染完成
            return hostVisual;
        }

        public static Guid AddDispatcher(FrameworkElement _d)
        {
            if (Dispatchers == null)
            {
                Dispatchers = new ConcurrentDictionary<Guid, FrameworkElement>();
            }
            Guid g = Guid.NewGuid();
            // A fresh Guid is made for each call, so adding the same element twice gives two keys.
            Dispatchers.TryAdd(g, _d);
            return g;
        }

        public static Guid AddThread(Thread _t)
        {
            if (Threads == null)
            {
                Threads = new ConcurrentDictionary<Guid, Thread>();
            }
            // Create does not use the Guid returned here.
            Guid g = Guid.NewGuid();
            Threads.TryAdd(g, _t);
            return g;
        }

        /// <summary>
        /// 窗体线程函数
        /// </summary>
        /// <typeparam name="T">窗体类型参数</typeparam>
        private static void WorkerThread<T>(HostVisual hostVisual, AutoResetEvent notify, Action<T, Guid> action)
                        where T : FrameworkElement, new()
        {
            // Everything in this method runs on the new thread, so the element belongs to this
            // thread's dispatcher.
            VisualTargetPresentationSource presentationSource =
                new VisualTargetPresentationSource(hostVisual);
            T visual = new T();

            // 将窗体虚拟加入，用于其他线程调用
            var g = AddDispatcher(visual);
            
            // action runs before the element becomes the root visual and receives the Guid that
            // callers later pass to BeginInvoke.
            if (action != null)
            {
                action.Invoke(visual, g);
            }

            presentationSource.RootVisual = visual;

            notify.Set();
            // Set must come before Run, because Run does not return until this dispatcher shuts
            // down. The thread then stays in its message loop, serving BeginInvoke calls.
            System.Windows.Threading.Dispatcher.Run();
        }

        /// <summary>
        /// 查找父级元素
        /// </summary>
        /// <typeparam name="T">父级的类型</typeparam>
        /// <param name="child">子元素对象</param>
        /// <returns>父级元素</returns>
        /// <remarks>使用快捷拓展方式父级元素</remarks>
        public static T FindParent<T>(this DependencyObject child)
          where T : DependencyObject
        {
            // 获取当前元素的父级元素
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            // 处理父级无效的情况
            if (null == parentObject) return null;

            // 如果找到了指定类型的父级实例
            T parent = parentObject as T;
            // The starting element itself is never tested; each call moves up one parent, and the
            // walk returns null at the root. For a TextBlock inside a Border inside a Grid,
            // FindParent<Grid> checks the Border, then the Grid, and returns the Grid.
            if (null != parent)
            {
                return parent;
            }
            else
            {
                // 没有找到继续在当前父级元素上继续查找
                return FindParent<T>(parentObject);
            }
        }

        /// <summary>
        /// 从DependencyObject树种查找指定类型文本块(递归)
        /// </summary>
        /// <typeparam name="T">查找的父级可视元素</typeparam>
        /// <param name="parent">父级可视元素</param>
        /// <param name="name">可视元素名称</param>
        /// <returns></returns>
        /// <remarks>使用快捷拓展方式查找指定类型的元素</remarks>
        public static T FindVisualChild<T>(this DependencyObject parent, string name)
          where T : FrameworkElement
        {
            // 验证输入参数
            if (null == parent)
            {
                // Thrown at call time, because this method is not an iterator.
                throw new ArgumentNullException("parent");
            }

            // 查找的结果
            T result = null;

            // 用来结束循环的布尔值
            bool isFinished = false;

            // 建立类型为DependencyObject的队列 并让其层序遍历元素树
            Queue<DependencyObject> queue = new Queue<DependencyObject>(new DependencyObject[] { parent });

            // 遍历元素
            while (queue.Any() && !isFinished)
            {
                // 出队
                DependencyObject visual = queue.Dequeue();

                // The search is breadth-first: all children on one level are checked before deeper
                // ones, so the shallowest match wins. The parent itself is never compared, and the
                // result stays null when nothing matches.
                int count = VisualTreeHelper.GetChildrenCount(visual);

                for (int i = 0; i < count; i++)
                {
                    // 当前输出FrameworkElement类型
                    var child = VisualTreeHelper.GetChild(visual, i) as FrameworkElement;

                    // 如果child是T类型并且名称相同
                    if (child is T && child.Name == name)
                    {
                        // 将child赋值到result中
                        result = child as T;

                        // 设置结束循环的标识
                        isFinished = true;
                        // This ends the for loop, and isFinished then ends the while loop.
                        break;
                    }
                    else
                    {
                        // 如果没有找到，只是将child入对继续循环（入队的是子元素本身，不是FrameworkElement的也要继续遍历）
                        queue.Enqueue(VisualTreeHelper.GetChild(visual, i));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 按照指定类型获取可视元素集合
        /// </summary>
        /// <typeparam name="T">DependencyObject类型的父级</typeparam>
        /// <param name="parent">父级</param>
        /// <returns>查找出来的可视元素集合</returns>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject parent)
                where T : DependencyObject
        {

            // Because the method uses yield, this check and the whole walk run only when
            // enumeration starts, not when the method is called.
            if (null == parent)
            {
                throw new ArgumentNullException("parent");
            }

            // 建立类型为DependencyObject的队列 并让其层序遍历元素树
            Queue<DependencyObject> queue = new Queue<DependencyObject>(new DependencyObject[] { parent });

            // 遍历元素
            while (queue.Any())
            {
                // 出队
                DependencyObject visual = queue.Dequeue();
                int count = VisualTreeHelper.GetChildrenCount(visual);

                for (int i = 0; i < count; i++)
                {
                    var child = VisualTreeHelper.GetChild(visual, i);
                    // Matches are queued as well, so a match nested inside another match is also
                    // returned, in breadth-first order.
                    if (child is T)
                    {
                        // 找到返回
                        yield return (T)child;
                    }

                    // 将child入对继续循环
                    queue.Enqueue(child);
                }
            }
        }
    }
}
