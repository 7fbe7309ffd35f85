/*
 * Extends SynTimer so that each timer event runs its work callback on a BackgroundWorker instead
 * of the calling thread, with an optional callback once the work finishes. start records the
 * completion callback and hands the rest to SynTimer, whose event calls runEventProc; that starts
 * the worker, which invokes eventProc with userData.
 */
using System;
using System.ComponentModel;

namespace DaldeVex
{
    class AsynTimer : SynTimer
    {
        EventTimer doComplete = null;
        private BackgroundWorker worker = null;
        public AsynTimer()
        {
            worker = new BackgroundWorker();
            worker.WorkerReportsProgress = false;
            worker.DoWork += new System.ComponentModel.DoWorkEventHandler(backgroundWorker_DoWork);
            worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(backgroundWorker_Completed);
            doComplete = null;
        }
        public void start(EventTimer doWork, object userData, int interval, int delay, EventTimer doComplete)
        {
            try
            {
                this.doComplete = doComplete;
                start(doWork, userData, interval, delay, 1);
            }
            catch (Exception ex)
            {
                Often.trace(ex);
            }
        }
        /// <summary>
        /// RunWorkerAsync throws while a previous run is still busy; the exception is only traced,
        /// so that event's work is skipped rather than run twice at once.
        /// </summary>
        protected override void runEventProc(object sender, EventArgs e)
        {
            try
            {
                worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Often.trace(ex);
            }
        }
        private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                eventProc.Invoke(userData);
            }
            catch (Exception ex)
            {
                Often.trace(ex);
            }
        }
        /// <summary>
        /// Runs after each worker run ends, passing the same userData; nothing happens when no
        /// completion callback was given.
        /// </summary>
        private void backgroundWorker_Completed(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (doComplete != null)
                {
                    doComplete.Invoke(userData);
                }
            }
            catch (Exception ex)
            {
                Often.trace(ex);
            }
        }
    }
}
