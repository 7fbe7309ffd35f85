/*
 * Owns one loaded recording and its on-screen plot. loadData decodes simu.data into noteList, a
 * flat sequence in which each record header (a FieldNote) is followed by its samples. bindPanel
 * then fits an Adjust to the panel, derives the scales and hooks the panel's events. Drawing goes
 * to two transparent layers, bmpAdjust for axes and labels and bmpData for the curve, which
 * synAdjustAndDataBmp stacks into bmpDest. Paint shows bmpDest, and mouse overlays are drawn on a
 * throwaway copy of it, while wheel, drag and double-click events change Adjust's scale or scroll
 * position.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using SimuDisplay.Simulate;

namespace SimulateDisplay.Simulate
{
    public class Series
    {
        /// <summary>
        /// 人工移动
        /// </summary>
        public bool manualMove;
        /// <summary>
        /// 移动时鼠标位置
        /// </summary>
        public Point manualPt;
        /// <summary>
        /// Chooses what the wheel does: 0 scrolls, 1 zooms horizontally, and any other value zooms
        /// vertically.
        /// </summary>
        public int wheelType;
        /// <summary>
        /// Used for the cursor during a drag and for the right-click call, so it must be set before
        /// those events fire.
        /// </summary>
        public MainFrm mainFrm;
        /// <summary>
        /// 辅助线
        /// </summary>
        public Adjust adjust;
        /// <summary>
        /// 头文件
        /// </summary>
        public SimuHead head;
        /// <summary>
        /// Field and data notes in file order; drawDataReal treats a note's index as its position
        /// in this list.
        /// </summary>
        public List<BaseNote> noteList;
        /// <summary>
        /// Holds only the record headers created by readField.
        /// </summary>
        public List<FieldNote> fieldList;
        public Panel panelMap;
        /// <summary>
        /// Composite of the two layers, which Paint and the hover overlays draw from; null until
        /// initBmp runs.
        /// </summary>
        public Bitmap bmpDest;
        /// <summary>
        /// 辅助图
        /// </summary>
        public Bitmap bmpAdjust;
        /// <summary>
        /// 数据图
        /// </summary>
        public Bitmap bmpData;
        
        /// <summary>
        /// Dotted gray pen for the hover crosshair; tracePen is the dashed magenta pen for the drag
        /// line.
        /// </summary>
        private Pen cdtPen;
        private Pen tracePen;
        private Font cdtFont;
        private StringFormat cdtFrmt;

        public Series()
        {
            try
            {
                // Adjust needs this back reference before bindPanel, which reads series.head.
                adjust = new Adjust() { series = this};
                head = new SimuHead();
                noteList = new List<BaseNote>();
                fieldList = new List<FieldNote>();

                wheelType = 0;
                manualMove = false;

                cdtPen = new Pen(Color.Gray, 1);
                cdtPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                cdtPen.DashPattern = new float[] { 1, 1 };

                tracePen = new Pen(Color.Magenta, 1);
                tracePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                tracePen.DashPattern = new float[] { 5, 5 };

                cdtFont = new Font("宋体", 11);
                cdtFrmt = new StringFormat();
                cdtFrmt.Alignment = StringAlignment.Center;
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        public void loadData()
        {
            try
            {
                // The file is read from the executable's folder. If it is missing or unreadable,
                // the exception is traced and the lists stay empty.
                string path = System.Windows.Forms.Application.StartupPath + @"\simu.data";
                using (BinaryReader reader = new BinaryReader(File.Open(path, FileMode.Open)))
                {
                    decodeFile(reader);
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }
        ///<summary>
        ///解码数据文件
        ///</summary>
        private bool decodeFile(BinaryReader reader)
        {
            try
            {
                // The header read must succeed first, because it sets timeType, unitBytes and the
                // value range used below.
                if (!head.readHead(reader))
                {
                    return false;
                }
                if (head.timeType == 0)
                {
                    // For timeType 0 the whole payload is one record, with a single header note at
                    // index 0 stamped with the header's beginTime.
                    FieldNote fieldNote = new FieldNote();
                    fieldNote.timeStamp = head.beginTime;
                    if (head.unitBytes != 0)
                    {
                        // Sample count from the payload size: HEAD_SIZE + 1000 bytes with
                        // unitBytes 2 gives 500 samples. With unitBytes 0 each bit is a sample,
                        // giving 8000.
                        fieldNote.dataNum = (int)(reader.BaseStream.Length - SimuHead.HEAD_SIZE) / head.unitBytes;
                    }
                    else
                    {
                        fieldNote.dataNum = (int)(reader.BaseStream.Length - SimuHead.HEAD_SIZE) * 8;  //bit为单位。
                    }
                    fieldNote.isField = true;
                    fieldNote.index = 0;
                    noteList.Add(fieldNote);
                    fieldNote.readData(reader, head, noteList);
                }
                else
                {
                    long position = reader.BaseStream.Position;
                    long length = reader.BaseStream.Length;
                    // Otherwise the payload is a run of records, each a 5-byte header read by
                    // readField followed by its samples. Reading continues until the stream ends
                    // or a header cannot be read.
                    for (position = reader.BaseStream.Position; position < length; position = reader.BaseStream.Position)
                    {
                        FieldNote fieldNote = readField(reader);
                        if (fieldNote == null)
                        {
                            break;
                        }
                        fieldNote.readData(reader, head, noteList);
                    }
                    if (noteList.Count > 0)
                    {
                        //取出文件的时间跨度
                        DateTime time = getNoteTime(noteList[0]);
                        // The file's span is taken from the first and last notes, including
                        // correctSpan, and stored as seconds since Common.dtBase.
                        head.beginTime = Common.ConvertDateTimeInt(time);
                        time = getNoteTime(noteList[noteList.Count - 1]);
                        head.endTime = Common.ConvertDateTimeInt(time);
                    }
                }
                // The alarm values start at the range extremes, so both alarm lines begin at the
                // top and bottom of the value range.
                head.highAlarmValue = head.maxValue;
                head.lowAlarmValue = head.minValue;
                return true; 
            }
            catch (Exception ex)
            {
                Common.trace(ex);
                return false;
            }
        }

        public FieldNote readField(BinaryReader reader)
        {
            /*
            * 每个数据记录的包投信息：记录的起始时间定义为时间戳，共占四个字节，
            * 紧接着的一个字节代表本记录的数据个数。
            */
            try
            {
                FieldNote field = new FieldNote();
                // BinaryReader reads the four-byte stamp little-endian, and the one-byte count
                // limits a record to 255 samples.
                field.timeStamp = reader.ReadInt32();
                field.dataNum = reader.ReadByte();

                field.isField = true;
                // The header is added to both lists before its samples, so the samples follow it,
                // and its index equals its list position. A stream too short for the header throws
                // before either Add, so nothing is added and null is returned.
                field.index = noteList.Count;
                noteList.Add(field);
                fieldList.Add(field);
                return field;
            }
            catch (Exception ex)
            {
                Common.trace(ex);
                return null;
            }
        }

        public void bindPanel(Panel panel)
        {
            try
            {
                panelMap = panel;

                // Order matters: Adjust's geometry must exist before spaceX and the alarm lines
                // are derived from it, and the bitmaps are drawn last from all of them.
                adjust.bindPanel(panelMap);
                analysisX();
                analysisY();

                panelMap.SizeChanged += panelMap_SizeChanged;
                panelMap.Paint += panelMap_Paint;
                panelMap.MouseMove += panelMap_MouseMove;
                panelMap.MouseDoubleClick += panelMap_MouseDoubleClick;
                panelMap.MouseWheel += panelMap_MouseWheel;
                panelMap.MouseClick += panelMap_MouseClick;
                panelMap.MouseDown += new MouseEventHandler(panelMap_MouseDown);
                panelMap.MouseUp += new MouseEventHandler(panelMap_MouseUp);

                initBmp();
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }
        /// <summary>
        /// 取得界面图中左边区域的注点
        /// </summary>
        public BaseNote getLeftNote()
        {
            int areaX = adjust.getLeftAreaX();
            return getPosNote(areaX);
        }
        /// <summary>
        /// 取得界面图中右边区域的注点
        /// </summary>
        public BaseNote getRightNote()
        {
            int areaX = adjust.getRightAreaX();
            return getPosNote(areaX);
        }

        public BaseNote getPosNote(int areaX)
        {
            try
            {
                int count = noteList.Count;
                // Maps a strip x to a note by proportion: areaX 265 of width 530 with 1000 notes
                // gives index 500. Out-of-range positions clamp to the first or last note, and an
                // empty list ends in the catch and returns null.
                float per = (float)areaX / adjust.areaWidth;
                int index = (int)(per * count);
                if (index >= count)
                {
                    index = count - 1;
                }
                else if (index < 0)
                {
                    index = 0;
                }
                return noteList[index];
            }
            catch (Exception ex)
            {
                Common.trace(ex);
                return null;
            }
        }

        public DateTime getNoteTime(BaseNote note)
        {
            try
            {
                if (note.isField)
                {
                    FieldNote field = (FieldNote)note;
                    // Record headers use their own stamp plus the header's correctSpan.
                    DateTime timeFeild = Common.getDatetime(field.timeStamp, 0);
                    timeFeild = timeFeild + head.correctSpan;//加上校正时间
                    return timeFeild;
                }
                else
                {
                    DataNote data = (DataNote)note;
                    // A sample's time is its record's stamp plus one unitTime per position after
                    // the header. The sample at index 12, in a record whose header is at index 10,
                    // with unitTime 100, is 200 ms after the stamp.
                    int warkMS = (data.index - data.field.index) * head.unitTime;
                    DateTime timeData = Common.getDatetime(data.field.timeStamp, warkMS);
                    timeData = timeData + head.correctSpan;//加上校正时间
                    return timeData;
                }
            }
            catch (Exception ex)
            {
                Common.trace(ex);
                // A failure, such as a null note, yields the current time rather than an
                // exception.
                return DateTime.Now;
            }
        }

        public string getPosTimeStr(int areaX)
        {
            try
            {
                BaseNote note = getPosNote(areaX);
                if (note == null)
                {
                    // The result is empty when no note is found, and displayXY then skips the time
                    // label.
                    return "";
                }
                DateTime time = getNoteTime(note);
                return time.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception ex)
            {
                Common.trace(ex);
                return "";
            }
        }

        private float getPosValue(int y)
        {
            try
            {
                // Inverse of Adjust.getNoteShowY, kept fractional: y 185 with cPt.Y 200, spaceY 5
                // and centre 50 gives 53.
                float value = (float)(adjust.cPt.Y - y) / adjust.spaceY + head.centerValue;
                return value;
            }
            catch (Exception ex)
            {
                Common.trace(ex);
                return 0;
            }
        }
        /// <summary>
        /// 对x轴进行分析
        /// </summary>
        public void analysisX()
        {
            try
            {
                int noteCount = noteList.Count;
                if (noteCount <= 0)
                {
                    return;
                }
                // Spreads all notes evenly over the strip, header notes included; an empty list
                // leaves spaceX unchanged.
                adjust.spaceX = (float)adjust.areaWidth / noteCount;
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        public void analysisY()
        {
            try
            {
                // Maps the alarm values to screen y like data values. A high alarm of 100 with
                // centre 50, spaceY 5 and cPt.Y 200 gives -50, which drawOther skips as outside
                // the plot.
                adjust.highAlarmY = adjust.cPt.Y - (int)((head.highAlarmValue - head.centerValue) * adjust.spaceY);
                adjust.lowAlarmY = adjust.cPt.Y - (int)((head.lowAlarmValue - head.centerValue) * adjust.spaceY);
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        public void initBmp()
        {
            try
            {
                // The bitmaps are rebuilt only on first use or when the panel size has changed;
                // otherwise only their content is redrawn.
                if (bmpDest == null || panelMap.Width != bmpDest.Width || panelMap.Height != bmpDest.Height)
                {
                    if (bmpDest != null)
                    {
                        bmpDest.Dispose();
                        bmpAdjust.Dispose();
                        bmpData.Dispose();
                        bmpDest = null;
                    }
                    bmpDest = new Bitmap(panelMap.Width, panelMap.Height);
                    // The layers are clones of bmpDest, so all three share its size and pixel
                    // format.
                    bmpAdjust = (Bitmap)bmpDest.Clone();
                    bmpData = (Bitmap)bmpDest.Clone();
                    Graphics gph = Graphics.FromImage(bmpAdjust);
                    gph.Clear(Color.White);
                    gph.Dispose();
                    gph = Graphics.FromImage(bmpData);
                    gph.Clear(Color.White);
                    gph.Dispose();
                    // White becomes transparent, so stacked layers show through each other.
                    bmpAdjust.MakeTransparent(Color.White);
                    bmpData.MakeTransparent(Color.White);
                    bmpDest.MakeTransparent(Color.White);
                }
                drawBoth();
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        private void synAdjustAndDataBmp()
        {
            try
            {
                Graphics gph = Graphics.FromImage(bmpDest);
                gph.Clear(Color.White);
                // Graphics.Clear writes opaque white into the layers on each redraw, so
                // transparency is reapplied here before stacking; without it the data layer would
                // hide the axes.
                bmpAdjust.MakeTransparent(Color.White);
                bmpData.MakeTransparent(Color.White);
                gph.DrawImage(bmpAdjust, 0, 0);
                gph.DrawImage(bmpData, 0, 0);
                gph.Dispose();
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }


        }

        /// <summary>
        /// Redraws both layers and is used when the vertical scale changes, since the axis ticks
        /// depend on it; drawData alone covers horizontal changes.
        /// </summary>
        public void drawBoth()
        {
            try
            {
                //画调节
                Graphics gph = Graphics.FromImage(bmpAdjust);
                gph.Clear(Color.White);
                adjust.drawAdjust(gph, head);
                gph.Dispose();
                //画数据
                gph = Graphics.FromImage(bmpData);
                gph.Clear(Color.White);
                drawDataReal(gph);
                gph.Dispose();
                //合并到目标bmp
                synAdjustAndDataBmp();
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        public void drawAdjust()
        {
            try
            {
                Graphics gph = Graphics.FromImage(bmpAdjust);
                gph.Clear(Color.White);
                adjust.drawAdjust(gph, head);
                gph.Dispose();
                //合并到目标bmp
                synAdjustAndDataBmp();
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        public void drawData()
        {
            try
            {
                Graphics gph = Graphics.FromImage(bmpData);
                gph.Clear(Color.White);
                drawDataReal(gph);
                gph.Dispose();
                //合并到目标bmp
                synAdjustAndDataBmp();
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        private void drawDataReal(Graphics gph)
        {
            try
            {
                int showX, showY;
                int noteSeq = 0;
                int lastX = 0, lastY = 0;
                BaseNote note = null;
                BaseNote leftNote = getLeftNote();
                BaseNote rightNote = getRightNote();
                // The visible notes run from the note at the window's left edge to the one at its
                // right, and offsetX shifts the first onto the y axis. With no notes, getLeftNote
                // returns null and drawing stops in the catch.
                int offsetX = adjust.getNoteAreaX(leftNote);
                for (int i = leftNote.index; i <= rightNote.index; i++)
                {
                    note = noteList[i];
                    showX = adjust.getNoteShowX(note, offsetX);
                    if (noteList[i].isField)
                    {
                        // Header notes draw a gray separator across the full plot height and reset
                        // noteSeq, so lines never join samples of different records.
                        gph.DrawLine(Pens.Gray, showX, adjust.sPt.Y, showX, adjust.ePt.Y);
                        noteSeq = 0;
                    }
                    else
                    {
                        showY = adjust.getNoteShowY((DataNote)note);
                        drawNode(gph, showX, showY);
                        // The first sample after a header gets only a dot; each later one is also
                        // joined to the previous sample.
                        if (noteSeq > 0)
                        {
                            gph.DrawLine(Pens.Black, lastX, lastY, showX, showY);
                        }
                        lastX = showX;
                        lastY = showY;
                        noteSeq++;
                    }
                }
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        private void drawNode(Graphics gph, int x, int y)
        {
            try
            {
                // Draws a 3 × 3 square centred on the point.
                gph.FillRectangle(Brushes.Blue, x - 1, y - 1, 3, 3);
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        private void panelMap_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // There is nothing to show until bindPanel has run initBmp.
                if (bmpDest == null)
                {
                    return;
                }
                Graphics gph = panelMap.CreateGraphics();
                gph.DrawImage(bmpDest, 0, 0);
                gph.Dispose();
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        /// <summary>
        /// Fits the plot to the new panel size, the way bindPanel first fitted it.
        /// </summary>
        private void panelMap_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // adjust.bindPanel also resets areaWidth and centerX, so a resize discards the
                // current zoom and scroll.
                adjust.bindPanel(panelMap);
                analysisX();
                analysisY();
                initBmp();
                panelMap.Invalidate();
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        private void panelMap_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // During a left-button drag the line from the press point is shown; otherwise the
                // crosshair with value and time is shown.
                if (manualMove)
                {
                    displayManualTrace(e.X, e.Y);
                }
                else
                {
                    displayXY(e.X, e.Y);
                }
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        private void panelMap_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                int mouseAreaX = adjust.getAreaX(e.X);
                // Distance in strip pixels from the current centre to the clicked point.
                // moveCenterX brings that point to the middle, clamped at the strip ends.
                int span = mouseAreaX - adjust.centerX;
                if (span == 0)
                {
                    return;
                }
                adjust.moveCenterX(span, false);
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }
        /// <summary>
        /// 鼠标滚轮
        /// </summary>
        private void panelMap_MouseWheel(object sender, MouseEventArgs e)
        {
            try
            {
                // A positive Delta, the wheel turned away from the user, scrolls left or zooms
                // out; a negative one scrolls right or zooms in, depending on wheelType.
                if (e.Delta > 0)
                {
                    if (wheelType == 0)
                    {
                        adjust.moveLeft();
                    }
                    else if (1 == wheelType)
                    {
                        adjust.streachHSmall();
                    }
                    else 
                    {
                        adjust.streachVSmall();
                    }
                }
                else
                {
                    if (wheelType == 0)
                    {
                        adjust.moveRight();
                    }
                    else if (1 == wheelType)
                    {
                        adjust.streachHBig();
                    }
                    else
                    {
                        adjust.streachVBig();
                    }
                }
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        void panelMap_MouseClick(object sender, MouseEventArgs e)
        {
            // WinForms sends MouseWheel to the focused control, so clicking gives the panel focus
            // for the wheel.
            panelMap.Focus();
            if(e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // A right-click asks the main form to switch the wheel mode.
                mainFrm.checkedChangedForWheel();
            }
        }

        void panelMap_MouseDown(object sender, MouseEventArgs e)
        {
            if (System.Windows.Forms.MouseButtons.Left == e.Button)
            {
                // Only the left button starts a drag; manualPt keeps the press point for the trace
                // line and the final offset.
                manualMove = true;

                manualPt.X = e.X;
                manualPt.Y = e.Y;

                mainFrm.Cursor = System.Windows.Forms.Cursors.Hand;
            }
        }

        void panelMap_MouseUp(object sender, MouseEventArgs e)
        {
            if (manualMove)
            {
                // Only the horizontal offset is used: dragging 120 pixels right moves centerX 120
                // left, so the content follows the mouse. The panel is not invalidated here.
                int offsetx = e.X - manualPt.X;
                if (offsetx != 0)
                {
                    adjust.moveCenterX(-offsetx, false);
                }

                manualMove = false;
                mainFrm.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        private void displayXY(int x, int y)
        {
            try
            {
                // Overlays go on a temporary copy, which leaves bmpDest free of the crosshair, so
                // the next move starts clean.
                Bitmap bmp = (Bitmap)bmpDest.Clone();
                Graphics gph = Graphics.FromImage(bmp);

                // Dotted lines run from the cursor to the y axis and to the centre line.
                gph.DrawLine(cdtPen, x, y, adjust.cPt.X, y);
                gph.DrawLine(cdtPen, x, y, x, adjust.cPt.Y);
                float value = getPosValue(y);
                string valueStr = head.getValueStr(value);
                // The value is drawn above the cursor and the time below it, both centred on the
                // cursor x.
                gph.DrawString(valueStr, cdtFont, Brushes.OrangeRed, new Point(x, y - 15), cdtFrmt);
                int mouseAreaX = adjust.getAreaX(x);
                string timeStr = getPosTimeStr(mouseAreaX);
                if (!String.IsNullOrEmpty(timeStr))
                {
                    gph.DrawString(timeStr, cdtFont, Brushes.OrangeRed, new Point(x, y + 15), cdtFrmt);
                }

                Graphics gph1 = panelMap.CreateGraphics();
                gph1.DrawImage(bmp, 0, 0); 
                gph1.Dispose();

                gph.Dispose();
                bmp.Dispose();
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        private void displayManualTrace(int x, int y)
        {
            try
            {
                Bitmap bmp = (Bitmap)bmpDest.Clone();
                Graphics gph = Graphics.FromImage(bmp);

                // Dashed line from the press point to the cursor, drawn on a copy like the
                // crosshair.
                gph.DrawLine(tracePen, x, y, manualPt.X, manualPt.Y);

                Graphics gph1 = panelMap.CreateGraphics();
                gph1.DrawImage(bmp, 0, 0);
                gph1.Dispose();

                gph.Dispose();
                bmp.Dispose();
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }
    }



}
