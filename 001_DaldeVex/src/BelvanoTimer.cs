/*
 * Runs a callback repeatedly on a timer, either through a Windows Forms timer or by handing the
 * arguments to AsynTimer. startTimer builds a new SynTimer on each call and keeps no handle to it,
 * so a started timer cannot be stopped from here. A SynTimer waits out an optional delay first. It
 * then calls eventProc with userData runTimes times, each interval milliseconds after the previous
 * call finished, and disposes itself. The shorter overloads only fill in defaults: no user data,
 * no delay, one run, and no completion callback.
 */
using System;
using System.Windows.Forms;

namespace DaldeVex
{
    public class BelvanoTimer
    {
        // 自定义 com定时器
        public static void startTimer(EventTimer eventProc, int interval)
        { startTimer(eventProc, null, interval, 0, 1); }

        public static void startTimer(EventTimer eventProc, object userData, int interval)
        { startTimer(eventProc, userData, interval, 0, 1); }
       
        public static void startTimer(EventTimer eventProc, object userData, int interval, int delay)
        { startTimer(eventProc, userData, interval, delay, 1); }

        /// <summary>
        /// The Windows Forms timer raises Tick on the UI thread that created it, so eventProc runs
        /// there too.
        /// </summary>
        public static void startTimer(EventTimer eventProc, object userData, int interval, int delay, int runTimes)
        {
            SynTimer myTimer = new SynTimer();
            myTimer.start(eventProc, userData, interval, delay, runTimes);
        }


        // 自定义后台线程
        public static void asynStartTimer(EventTimer doWork, int interval)
        { asynStartTimer(doWork, null, interval, 0, null); }

        public static void asynStartTimer(EventTimer doWork, object userData, int interval)
        { asynStartTimer(doWork, userData, interval, 0, null); }

        public static void asynStartTimer(EventTimer doWork, object userData, int interval, EventTimer doComplete)
        { asynStartTimer(doWork, userData, interval, 0, doComplete); }

        public static void asynStartTimer(EventTimer doWork, object userData, int interval, int delay, EventTimer doComplete)
        {
            AsynTimer myTimer = new AsynTimer();
            myTimer.start( doWork,  userData,  interval,  delay,  doComplete);
        }

    }

    internal class SynTimer
    {
        public SynTimer()
        {
            isDelay = false;
            userData = null;
            timer = new Timer();
        }

        /// <summary>
        /// The fields are set before the Tick handler is attached, because delayProc reads them on
        /// the first tick. With a positive delay, the first tick only ends the delay; otherwise the
        /// first tick already runs eventProc. An interval or delay below 1 makes setting
        /// Timer.Interval throw, which the catch traces, and the timer never starts.
        /// </summary>
        public void start(EventTimer eventProc, object userData, int interval, int delay, int runTimes)
        {
            try
            {
                this.runTimes = runTimes;
                this.interval = interval;
                this.userData = userData;
                this.eventProc = eventProc;

                timer.Tick += new EventHandler(delayProc);
                if (delay > 0)
                {
                    timer.Interval = delay;
                    isDelay = true;
                }
                else
                {
                    timer.Interval = interval;
                    isDelay = false;
                }


                timer.Start();


            }
            catch (Exception ex)
            {
                Often.trace(ex);
            }
        }


        /// <summary>
        /// Stopping the timer first means the next interval counts from the end of this tick's
        /// work. Example: delay 500, interval 1000 and runTimes 3 give runs near 1500, 2500 and
        /// 3500 ms, plus callback time, then Dispose. A runTimes of 0 or less still runs once,
        /// since runCount 1 is already &gt;= runTimes.
        /// </summary>
        private void delayProc(object sender, EventArgs e)
        {
            try
            {
                timer.Stop();

                if (isDelay)
                {
                    isDelay = false;
                    timer.Interval = this.interval;
                    timer.Start();
                }
                else
                {
                    runEventProc(sender,  e);

                    ++runCount;
                    if (runCount	>= runTimes)
                    {
                        timer.Dispose();
                    }
                    else
                    {
                        timer.Start();
                    }
                }


            }
            catch (Exception ex)
            {
                Often.trace(ex);
            }
        }


        /// <summary>
        /// Virtual, so a subclass can change how a tick is run; the base calls eventProc with the
        /// stored userData.
        /// </summary>
        protected virtual void runEventProc(object sender, EventArgs e)
        {
            try
            {
                eventProc(userData);
            }
            catch (Exception ex)
            {
                // A run that throws is traced; the later runs still come.
                Often.trace(ex);
            }
        }

        public object userData;
        public EventTimer eventProc;

        /// <summary>
        /// True only while the first, delay-only tick is pending.
        /// </summary>
        private bool isDelay;
        private int runCount;
        private int runTimes;
        private int interval;
        private Timer timer;
    }

}
