/*
 * Times BelvanoTimer while the message loop is pumped. It checks a repeating timer's delay,
 * interval and run count, and a one-shot timer's data. It also checks a background job whose
 * completion comes back on the thread that holds the Windows Forms synchronization context.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DaldeVex;
using Xunit;

namespace Tests.DaldeVex
{
    public class TimerTests
    {
        [Fact]
        public void ATimerWaitsItsDelayThenRunsItsTimesAtItsInterval()
        {
            List<double> runs = new List<double>();
            DateTime begin = DateTime.Now;
            // The assertions treat 200 as the interval and 500 as the delay. The first run lands
            // 650 to 900 ms in, and the three runs come about 200 ms apart.
            BelvanoTimer.startTimer(data => runs.Add((DateTime.Now - begin).TotalMilliseconds), "data", 200, 500, 3);
            UiHelper.pump(1600);
            Assert.Equal(3, runs.Count);
            Assert.InRange(runs[0], 650, 900);
            Assert.InRange(runs[1] - runs[0], 150, 350);
            Assert.InRange(runs[2] - runs[1], 150, 350);

            object seen = null;
            BelvanoTimer.startTimer(data => seen = data, "once", 100);
            UiHelper.pump(400);
            Assert.Equal("once", seen);
        }

        [Fact]
        public void BackgroundWorkRunsOffTheUiThreadAndItsCompletionOnIt()
        {
            // the context a Windows Forms program's UI thread has
            SynchronizationContext old = SynchronizationContext.Current;
            // Installing this context makes the test thread act as the UI thread, so
            // asynStartTimer can post the completion back to it.
            SynchronizationContext.SetSynchronizationContext(new System.Windows.Forms.WindowsFormsSynchronizationContext());
            int uiThread = Thread.CurrentThread.ManagedThreadId;
            int workThread = 0, completeThread = 0;
            object completed = null;
            BelvanoTimer.asynStartTimer(data => workThread = Thread.CurrentThread.ManagedThreadId, "job", 100,
                data => { completeThread = Thread.CurrentThread.ManagedThreadId; completed = data; });
            Assert.True(UiHelper.pumpUntil(() => completed != null, 2000));
            Assert.Equal("job", completed);
            Assert.NotEqual(0, workThread);
            Assert.NotEqual(uiThread, workThread);
            Assert.Equal(uiThread, completeThread);
            SynchronizationContext.SetSynchronizationContext(old);
        }
    }
}
