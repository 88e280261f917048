/*
 * Queues text to be spoken and reads it one item at a time on a BackgroundWorker. Add returns the
 * existing item when the same text is already waiting, then starts the worker if it is idle. The
 * worker dequeues under the queue's lock. It speaks with the local clips when the TTS folder
 * exists, or with the synthesizer otherwise. Then it marks the item read and reports it as
 * progress. CompletedWork restarts the worker for items left in the queue, and WaitForRead lets a
 * caller block until a given item is read.
 */
using QueuingSystem.Common.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Speech.Synthesis;

namespace QueuingSystem.Common.Control
{
    public class SpeakControl
    {
        public BackgroundWorker worker;

        public Queue<SpeakItem> list = new Queue<SpeakItem>();

        public SpeechSynthesizer synth = new SpeechSynthesizer();

        /// <summary>
        /// Last item the worker reported as read, set through ProgressChanged.
        /// </summary>
        public SpeakItem current = null;

        public bool isReading = false;
        public SpeakControl()
        {
            worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += Read;
            worker.ProgressChanged += UpdateProgress;
            worker.RunWorkerCompleted += CompletedWork;
        }

        public SpeakItem Add(string text)
        {
            SpeakItem item = null;
            // The queue is shared with the worker, so it is only touched under its lock.
            lock (list)
            {
                // Only waiting items are checked, so text that is being read right now is queued
                // again.
                var items = list.ToList().Cast<SpeakItem>().Where(s => s.text == text);
                if (items.Count() > 0)
                {
                    item = items.ElementAtOrDefault(0);
                }
                else
                {
                    item = new SpeakItem(text);
                    list.Enqueue(item);
                }
                if (!worker.IsBusy)
                {
                    worker.RunWorkerAsync();
                }
            }
            return item;
        }

        /// <summary>
        /// Waits until the worker has read the item, on either the local clips or the synthesizer.
        /// </summary>
        public void WaitForRead(SpeakItem item)
        {
            // Polls every 10 ms with no timeout; it returns only once the worker sets isRead.
            while (true)
            {
                if (item.isRead)
                {
                    break;
                }
                System.Threading.Thread.Sleep(10);
            }
        }

        public void UpdateProgress(object sender, ProgressChangedEventArgs e)
        {
            current = (SpeakItem)e.UserState;
        }

        public void CompletedWork(object sender, RunWorkerCompletedEventArgs e)
        {
            isReading = false;
            // An item added after the loop's last look at the queue, while the worker was still
            // busy, is read now.
            lock (list)
            {
                if (list.Count > 0 && !worker.IsBusy)
                {
                    worker.RunWorkerAsync();
                }
            }
        }

        private void Read(object sender, DoWorkEventArgs e)
        {
            isReading = true;
            // do-while dequeues before checking, so the worker relies on Add or CompletedWork
            // having queued an item before starting it.
            do
            {
                SpeakItem item;
                lock (list)
                {
                    item = list.Dequeue();
                }

                if (LocalTTSSpeaker.HasLocalTTS)
                {
                    LocalTTSSpeaker.Speak(item.text);
                }
                else
                {
                    synth.Rate = -3;
                    synth.Volume = 100;
                    LogHelper.Trace(string.Format("朗读同步语音通知-朗读开始。内容：{0}", item.text));
                    synth.Speak(item.text);
                    LogHelper.Trace(string.Format("朗读同步语音通知-朗读完毕。内容：{0}", item.text));
                }
                // Set before reporting progress so WaitForRead callers are released as soon as
                // reading ends.
                item.isRead = true;
                BackgroundWorker bw = sender as BackgroundWorker;
                bw.ReportProgress(0, item);
            } while (list.Count > 0);
        }

        /// <summary>
        /// Bypasses the queue and uses a slower rate; SpeakAsync returns at once and shares synth
        /// with the worker.
        /// </summary>
        public void ReadAsync(SpeakItem item)
        {
            synth.Rate = -4;
            synth.Volume = 100;
            LogHelper.Trace(string.Format("朗读异步语音通知-朗读开始。内容：{0}", item.text));
            synth.SpeakAsync(item.text);
            LogHelper.Trace(string.Format("朗读异步语音通知-朗读完毕。内容：{0}", item.text));
        }
    }

    /// <summary>
    /// One queued text; isRead flips to true once the worker has read it, and guid is a random id
    /// per item.
    /// </summary>
    public class SpeakItem
    {
        public string text;
        public bool isRead;
        public string guid;
        public SpeakItem(string text)
        {
            this.text = text;
            this.isRead = false;
            this.guid = Guid.NewGuid().ToString();
        }
    }
}
