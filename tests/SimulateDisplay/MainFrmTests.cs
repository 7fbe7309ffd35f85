/*
 * Exercises the simulated-data display form end to end: each test writes a simu.data file beside
 * the program, opens MainFrm, lets the message loop run, then inspects the form's Series, its
 * Adjust geometry and the drawn bitmap. Mouse input is raised on the plot panel through UiHelper's
 * reflection calls, so every effect checked comes from the form's own handlers. The frm field
 * links start to Dispose: a test that never calls start leaves Dispose nothing to release.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SimulateDisplay;
using SimulateDisplay.Simulate;
using SimuDisplay.Simulate;
using Xunit;

namespace Tests.SimulateDisplay
{
    public class MainFrmTests : IDisposable
    {
        /// <summary>
        /// Base timestamp written into the header; the expected begin, end and sample times below
        /// are all built from it.
        /// </summary>
        private const int BEGIN = 1714550400;
        /// <summary>
        /// Set by start and released by Dispose; xUnit makes a new instance per test, so each test
        /// owns one form.
        /// </summary>
        private MainFrm frm;

        /// <summary>
        /// Writes simu.data beside the program: the 128-byte header of SimuHead, then body.
        /// </summary>
        private static void writeSimu(int timeType, int unitBytes, int correct, byte[] body)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            // Ten 4-byte integers, 40 bytes; the tests expect these to yield a high alarm value of
            // 100 and samples 100 ms apart, with correct added to record times.
            foreach (int value in new[] { timeType, BEGIN, BEGIN + 60, unitBytes, 100, 100, 0, 50, 10, correct })
            {
                writer.Write(value);
            }
            // Pads the header to 128 bytes: 40 bytes of integers plus 88 bytes holding the
            // GB2312-encoded unit name, zero-filled after it.
            byte[] name = new byte[32 + 56];
            Encoding.GetEncoding("GB2312").GetBytes("温度").CopyTo(name, 0);
            writer.Write(name);
            writer.Write(body);
            // start writes this before constructing MainFrm, so the new form loads this content.
            File.WriteAllBytes(Application.StartupPath + "\\simu.data", ms.ToArray());
        }

        private Series start(int timeType, int unitBytes, int correct, byte[] body)
        {
            writeSimu(timeType, unitBytes, correct, body);
            frm = new MainFrm();
            frm.Show();
            // Lets the form load and paint before the series is inspected.
            UiHelper.pump(100);
            return frm.series;
        }

        /// <summary>
        /// Values cycle 0 to 99; with unitBytes 1 each byte is one sample, and 400 of them give
        /// room to pan and zoom.
        /// </summary>
        private static byte[] ramp(int count)
        {
            byte[] body = new byte[count];
            for (int i = 0; i < count; i++)
            {
                body[i] = (byte)(i % 100);
            }
            return body;
        }

        public void Dispose()
        {
            frm.Dispose();
        }

        [Fact]
        public void StartLoadsTheBlockAndDrawsAxesAlarmLinesCaptionsAndTrace()
        {
            // Two-byte samples are little-endian and signed: 0A 00 is 10, FB FF is -5, 5A 00 is
            // 90; one field note precedes them, hence four entries.
            Series series = start(0, 2, 0, new byte[] { 10, 0, 0xFB, 0xFF, 90, 0 });
            Assert.Equal(4, series.noteList.Count);
            Assert.True(series.noteList[0].isField);
            Assert.Equal(BEGIN, ((FieldNote)series.noteList[0]).timeStamp);
            Assert.Equal(new[] { 10, -5, 90 }, new[] { 1, 2, 3 }.Select(i => ((DataNote)series.noteList[i]).value));
            Assert.Equal("温度", series.head.unitName);
            Assert.Equal(100, series.head.highAlarmValue);

            Adjust adjust = series.adjust;
            Bitmap bmp = series.bmpDest;
            Assert.Equal(series.panelMap.Size, bmp.Size);
            // Blue at the centre row near the right end shows the centre line spans the plot; red
            // at highAlarmY is the alarm line for 100.
            Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(adjust.ePt.X - 3, adjust.cPt.Y).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(adjust.ePt.X - 3, adjust.highAlarmY).ToArgb());
            DataNote low = (DataNote)series.noteList[2];
            DataNote high = (DataNote)series.noteList[3];
            int x = adjust.getNoteShowX(high, 0);
            int y = adjust.getNoteShowY(high);
            Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(x + 1, y - 1).ToArgb());
            // Midpoint between the -5 and 90 samples; dark pixels there show the two points are
            // joined by a line.
            Point middle = new Point((x + adjust.getNoteShowX(low, 0)) / 2, (y + adjust.getNoteShowY(low)) / 2);
            Assert.True(countDark(bmp, new Rectangle(middle.X - 1, middle.Y - 1, 3, 3)) > 0, "the line between two samples");
            Assert.True(countDark(bmp, new Rectangle(adjust.cPt.X + 100, 3, 300, 12)) > 50, "the capture times and max/min");
            Assert.True(countDark(bmp, new Rectangle(0, adjust.cPt.Y - 8, adjust.cPt.X - 8, 16)) > 10, "the tick at centerValue");
        }

        /// <summary>
        /// Counts pixels darker than brightness 0.5 in rect, taken as evidence that text or lines
        /// were drawn there.
        /// </summary>
        private static int countDark(Bitmap bmp, Rectangle rect)
        {
            int n = 0;
            for (int x = rect.Left; x < rect.Right; x++)
            {
                for (int y = rect.Top; y < rect.Bottom; y++)
                {
                    n += bmp.GetPixel(x, y).GetBrightness() < 0.5 ? 1 : 0;
                }
            }
            return n;
        }

        [Fact]
        public void OneBitSamplesAreReadHighestBitFirst()
        {
            // unitBytes 0 gives one-bit samples: 0xA5 is 10100101, read from the top bit down into
            // eight samples after the field note.
            Series series = start(0, 0, 0, new byte[] { 0xA5 });
            Assert.Equal(new[] { 1, 0, 1, 0, 0, 1, 0, 1 }, series.noteList.Skip(1).Select(n => ((DataNote)n).value));
        }

        [Fact]
        public void ARecordFileTakesItsTimesFromTheFirstAndLastRecordsWithTheCorrection()
        {
            // Record layout for timeType 1: a 4-byte time, a 1-byte sample count, then that many
            // samples; correct 3600 is added to each record time.
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            writer.Write(BEGIN + 1000);
            writer.Write((byte)2);
            writer.Write(new byte[] { 20, 30 });
            writer.Write(BEGIN + 2000);
            writer.Write((byte)3);
            writer.Write(new byte[] { 40, 50, 60 });
            Series series = start(1, 1, 3600, ms.ToArray());

            // Two field notes plus 2 + 3 data notes: index 0 field, 1 and 2 data, 3 field, 4 to 6
            // data, so notes 5 and 6 belong to the second record.
            Assert.Equal(7, series.noteList.Count);
            Assert.Equal(2, series.fieldList.Count);
            Assert.Equal(3, ((DataNote)series.noteList[5]).field.dataNum);
            Assert.Equal(BEGIN + 1000 + 3600, series.head.beginTime);
            // the last sample is three steps of 100 ms after its record's time
            Assert.Equal(BEGIN + 2000 + 3600, series.head.endTime);
            Assert.Equal(Common.getDatetime(BEGIN + 2000 + 3600, 300), series.getNoteTime(series.noteList[6]));
        }

        [Fact]
        public void MovingTheMouseReadsTheValueAndTimeUnderTheCursor()
        {
            Series series = start(0, 1, 0, ramp(400));
            Adjust adjust = series.adjust;
            // Three grid spacings above the centre row; the value read there must format as 53.
            int y = adjust.cPt.Y - 3 * adjust.spaceY;
            UiHelper.mouse(series.panelMap, "OnMouseMove", MouseButtons.None, adjust.cPt.X + 100, y);
            Assert.Equal("53", series.head.getValueStr((float)UiHelper.call(series, "getPosValue", y)));

            // Screen x becomes a position in the whole plot area; the expected time is BEGIN plus
            // that note's index times 100 ms.
            int areaX = adjust.getAreaX(adjust.cPt.X + 100);
            BaseNote note = series.getPosNote(areaX);
            Assert.Equal(Common.getDatetime(BEGIN, note.index * 100).ToString("yyyy-MM-dd HH:mm:ss"), series.getPosTimeStr(areaX));
        }

        [Fact]
        public void RightClickMovesTheWheelModeAndTheWheelPansAndZoomsWithinLimits()
        {
            Series series = start(0, 1, 0, ramp(400));
            Adjust adjust = series.adjust;
            Panel panel = series.panelMap;
            int showCX = adjust.showCX;

            // Wheel mode 0 pans; scrolling down from the start clamps centerX at the right end,
            // areaWidth minus halfCX.
            UiHelper.mouse(panel, "OnMouseWheel", MouseButtons.None, 200, 200, -120);
            Assert.Equal(adjust.areaWidth - adjust.halfCX, adjust.centerX);

            // Each right click advances wheelType 0, 1, 2 and back to 0.
            UiHelper.mouse(panel, "OnMouseClick", MouseButtons.Right, 200, 200);
            Assert.Equal(1, series.wheelType);
            // Mode 1 zooms: one notch down doubles the area width, and further notches stop at 401
            // * 150 for 400 samples; notches up stop at showCX.
            UiHelper.mouse(panel, "OnMouseWheel", MouseButtons.None, 200, 200, -120);
            Assert.Equal(2 * showCX, adjust.areaWidth);
            for (int i = 0; i < 10; i++)
            {
                UiHelper.mouse(panel, "OnMouseWheel", MouseButtons.None, 200, 200, -120);
            }
            Assert.Equal(401 * 150, adjust.areaWidth);
            for (int i = 0; i < 20; i++)
            {
                UiHelper.mouse(panel, "OnMouseWheel", MouseButtons.None, 200, 200, 120);
            }
            Assert.Equal(showCX, adjust.areaWidth);
            // Leaves the area at twice showCX so the pan checks below have room to move.
            UiHelper.mouse(panel, "OnMouseWheel", MouseButtons.None, 200, 200, -120);

            UiHelper.mouse(panel, "OnMouseClick", MouseButtons.Right, 200, 200);
            Assert.Equal(2, series.wheelType);
            int spaceY = adjust.spaceY;
            // Mode 2 changes the grid spacing by one per notch, bounded below by 5 and above by a
            // tenth of the height between the centre row and the margin.
            UiHelper.mouse(panel, "OnMouseWheel", MouseButtons.None, 200, 200, -120);
            Assert.Equal(spaceY + 1, adjust.spaceY);
            for (int i = 0; i < 100; i++)
            {
                UiHelper.mouse(panel, "OnMouseWheel", MouseButtons.None, 200, 200, 120);
            }
            Assert.Equal(5, adjust.spaceY);
            for (int i = 0; i < 200; i++)
            {
                UiHelper.mouse(panel, "OnMouseWheel", MouseButtons.None, 200, 200, -120);
            }
            Assert.Equal((adjust.cPt.Y - adjust.margin) / 10, adjust.spaceY);

            UiHelper.mouse(panel, "OnMouseClick", MouseButtons.Right, 200, 200);
            Assert.Equal(0, series.wheelType);
            // Back in pan mode: up clamps centerX to halfCX, down moves it by moveCX, and a second
            // step down clamps at the right end.
            UiHelper.mouse(panel, "OnMouseWheel", MouseButtons.None, 200, 200, 120);
            Assert.Equal(adjust.halfCX, adjust.centerX);
            UiHelper.mouse(panel, "OnMouseWheel", MouseButtons.None, 200, 200, -120);
            Assert.Equal(adjust.halfCX + adjust.moveCX, adjust.centerX);
            UiHelper.mouse(panel, "OnMouseWheel", MouseButtons.None, 200, 200, -120);
            Assert.Equal(adjust.areaWidth - adjust.halfCX, adjust.centerX);
        }

        [Fact]
        public void DoubleClickCentresOnThePointAndALeftDragPans()
        {
            Series series = start(0, 1, 0, ramp(400));
            Adjust adjust = series.adjust;
            Panel panel = series.panelMap;
            // Zooming out twice widens the area beyond the view so the centre has room to move.
            UiHelper.mouse(panel, "OnMouseClick", MouseButtons.Right, 200, 200);
            UiHelper.mouse(panel, "OnMouseWheel", MouseButtons.None, 200, 200, -120);
            UiHelper.mouse(panel, "OnMouseWheel", MouseButtons.None, 200, 200, -120);

            int x = (adjust.cPt.X + adjust.ePt.X) / 2 + 100;
            int target = adjust.getAreaX(x);
            UiHelper.mouse(panel, "OnMouseDoubleClick", MouseButtons.Left, x, 200);
            Assert.Equal(target, adjust.centerX);

            UiHelper.mouse(panel, "OnMouseDown", MouseButtons.Left, 400, 200);
            Assert.True(series.manualMove);
            // Dragging 150 pixels left, from 400 to 250, moves the centre 150 further right in the
            // area.
            UiHelper.mouse(panel, "OnMouseUp", MouseButtons.Left, 250, 200);
            Assert.False(series.manualMove);
            Assert.Equal(target + 150, adjust.centerX);
        }

        [Fact]
        public void AResizedWindowFitsThePlotAgain()
        {
            Series series = start(0, 1, 0, ramp(400));
            // The larger client area must rebuild the bitmap at the panel size, move ePt to panel
            // width minus margin and reset the area width to showCX.
            frm.ClientSize = new Size(frm.ClientSize.Width + 200, frm.ClientSize.Height + 100);
            UiHelper.pump(100);
            Panel panel = series.panelMap;
            Assert.Equal(panel.Size, series.bmpDest.Size);
            Assert.Equal(panel.Width - series.adjust.margin, series.adjust.ePt.X);
            Assert.Equal(series.adjust.showCX, series.adjust.areaWidth);
            Assert.Equal(Color.Blue.ToArgb(), series.bmpDest.GetPixel(panel.Width - 40, series.adjust.cPt.Y).ToArgb());
        }
    }
}
