/*
 * Holds the plot geometry for one Series and converts between data values, strip positions and
 * screen pixels. bindPanel sizes the plot from the panel, and analysisFirst picks the vertical
 * scale and the centre line from the header. The scroll and zoom methods then change centerX,
 * areaWidth or spaceY and call back into series to recompute and redraw. The strip is a virtual
 * band areaWidth pixels wide that holds every note; the visible window is showCX wide and centred
 * on centerX. series must be set before bindPanel or any drawing call, because nearly every method
 * reads it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SimulateDisplay;
using SimulateDisplay.Simulate;

namespace SimuDisplay.Simulate
{
    public class Adjust
    {
        /// <summary>
        /// Top-left corner of the plot region. Both coordinates equal margin, so it is also the top
        /// end of the y axis.
        /// </summary>
        public Point sPt;
        /// <summary>
        /// Bottom-right corner of the plot region, margin pixels in from the panel's right and
        /// bottom edges; bindPanel sets it.
        /// </summary>
        public Point ePt;
        /// <summary>
        /// X is the screen x of the vertical axis, fixed at 50. Y is the screen y of
        /// head.centerValue, set by analysisFirst, and the horizontal axis is drawn there.
        /// </summary>
        public Point cPt;
        /// <summary>
        /// 边界
        /// </summary>
        public int margin;
        /// <summary>
        /// Width in pixels of the virtual strip that holds all notes. It starts equal to showCX,
        /// and the horizontal zoom doubles or halves it but never takes it below showCX.
        /// </summary>
        public int areaWidth;
        /// <summary>
        /// 区域中点
        /// </summary>
        public int centerX;
        /// <summary>
        /// 展示长度
        /// </summary>
        public int showCX;
        /// <summary>
        /// 展示宽度
        /// </summary>
        public int showCY;
        /// <summary>
        /// 中点对应的X
        /// </summary>
        public int halfCX;
        /// <summary>
        /// 中点比例
        /// </summary>
        public float v;
        /// <summary>
        /// Pixels per note along the strip, areaWidth / noteList.Count, computed by
        /// Series.analysisX; for example, 530 / 1000 gives 0.53.
        /// </summary>
        public float spaceX;
        /// <summary>
        /// Pixels per unit of value on the vertical axis. analysisFirst keeps it between 5 and 20,
        /// and the vertical zoom changes it in steps of stepUnitY.
        /// </summary>
        public int spaceY;
        public int originalSpaceY;
        public int stepCX;
        public int stepUnitY;
        /// <summary>
        /// 移动长度
        /// </summary>
        public int moveCX;
        /// <summary>
        /// Screen y of the high and low alarm lines, set by Series.analysisY. drawOther draws each
        /// line only when it lies strictly between sPt.Y and ePt.Y.
        /// </summary>
        public int lowAlarmY;
        public int highAlarmY;
        /// <summary>
        /// Back reference to the owning Series, set by its constructor. Methods here read its
        /// header and notes and call its redraw methods.
        /// </summary>
        public Series series;

        public Adjust()
        {
            // Only defaults are set here; ePt and cPt.Y stay zero until bindPanel runs.
            margin = 20;
            sPt.X = margin;
            sPt.Y = margin;
            cPt.X = 50;
            spaceY = 20;
            stepCX = 200;
            stepUnitY = 1;
            series = null;
        }
        /// <summary>
        /// panel绑定的原始数值
        /// </summary>
        public void bindPanel(Panel panel)
        {
            try
            {
                // Recomputes the whole geometry from the panel size and resets zoom and scroll:
                // areaWidth becomes the visible width and centerX its middle. For a 600 × 400
                // panel, ePt is (580, 380), areaWidth and showCX are 530, showCY is 360, halfCX
                // and centerX are 265, v is 0.5 and moveCX is 371.
                ePt.X = panel.Width - margin;
                ePt.Y = panel.Height - margin;
                areaWidth = ePt.X - cPt.X;
                showCX = ePt.X - cPt.X;
                showCY = ePt.Y - sPt.Y;
                halfCX = showCX / 2;
                centerX = halfCX;
                v = (float)centerX / areaWidth;
                // The scroll step is fixed here at 70% of the width at bind time; later horizontal
                // zooms do not change it.
                moveCX = (int)(0.7 * areaWidth);
                // This must run after showCY is known, because the vertical scale and cPt.Y are
                // derived from it. A null series or head ends in the catch.
                analysisFirst(series.head);
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }
        /// <summary>
        /// 初步分析
        /// </summary>
        public void analysisFirst(SimuHead head)
        {
            try
            {
                // Skipped when the header range is empty, which leaves spaceY at its previous
                // value.
                if (head.maxValue != head.minValue)
                {
                    // Integer division fits the whole value range into the plot height, and the
                    // result is then clamped. showCY 360 over a range of 100 gives 3, which is
                    // raised to 5, so a wide range may not fit vertically.
                    spaceY = showCY / (head.maxValue - head.minValue);
                    if (spaceY < 5)
                    {
                        spaceY = 5;
                    }
                    else if (spaceY > 20)
                    {
                        spaceY = 20;
                    }
                    originalSpaceY = spaceY;
                }
                if (head.centerValue > head.minValue)
                {
                    // Places the centre value proportionally between top and bottom. With max 100,
                    // min 0, centre 50 and showCY 360, cPt.Y is 360 * 50 / 100 + 20 = 200.
                    cPt.Y = showCY * (head.maxValue - head.centerValue) / (head.maxValue - head.minValue) + margin;
                }
                else
                {
                    // When the centre value is at or below the minimum, the centre line goes 70%
                    // of the way down instead.
                    cPt.Y = (int)(0.7 * showCY + margin);
                }
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }
        /// <summary>
        /// 计算鼠标x对应的area x
        /// </summary>
        public int getAreaX(int mouseX)
        {
            try
            {
                // Positions outside the horizontal axis span give -1.
                if (mouseX < cPt.X || mouseX > ePt.X)
                {
                    return -1;
                }
                // Translates the offset from the screen middle of the axis span into the strip.
                // With cPt.X 50 and ePt.X 580 the middle is 315, so mouse x 415 maps to centerX +
                // 100.
                int center = (cPt.X + ePt.X) / 2;
                int offsetX = mouseX - center;
                return centerX + offsetX;
            }
            catch (Exception ex)
            {
                Common.trace(ex);
                return -1;
            }
        }
        /// <summary>
        /// 取得当前左边区域位置
        /// </summary>
        public int getLeftAreaX()
        {
            // Left and right edges of the visible window in strip coordinates; Series.getLeftNote
            // and getRightNote turn these edges into notes.
            return centerX - halfCX;
        }
        /// <summary>
        /// 取得当前右边区域位置
        /// </summary>
        public int getRightAreaX()
        {
            return centerX + halfCX;
        }

        public int getNoteAreaX(BaseNote note)
        {
            // Strip x of a note, taken from its index and truncated to whole pixels: index 100 at
            // spaceX 0.53 gives 53.
            return (int)(spaceX * note.index);
        }

        public int getNoteShowX(BaseNote note, int offsetX)
        {
            // offsetX is the strip x of the leftmost visible note, so that note lands on the y
            // axis at cPt.X and the rest follow to its right.
            return cPt.X + getNoteAreaX(note) - offsetX;
        }

        public int getNoteShowY(DataNote note)
        {
            // Values above the centre are drawn higher. With cPt.Y 200, centre 50 and spaceY 5,
            // value 53 is drawn at y 185. The result is not clipped to the plot region.
            return cPt.Y - ((note.value - series.head.centerValue) * spaceY);
        }

        public void streachVBig()
        {
            streachVAreaHeight(stepUnitY);
        }

        public void streachVSmall()
        {
            streachVAreaHeight(-stepUnitY);
        }

        public void streachVAreaHeight(int offsetCY)
        {
            try
            {
                // Changes the vertical scale by offsetCY pixels per unit and redraws both layers,
                // because the tick labels and alarm lines depend on spaceY as well as the data.
                int origin = spaceY;
                spaceY += offsetCY;
                if (offsetCY > 0)
                {
                    // Growth stops once one unitValue step would be taller than the space above
                    // the centre line. With cPt.Y 200, margin 20 and unitValue 10, spaceY is
                    // capped at 18.
                    if (spaceY * series.head.unitValue > cPt.Y - margin)
                    {
                        spaceY = (cPt.Y - margin) / series.head.unitValue;
                    }
                }
                else
                {
                    // Shrinking stops at 5 pixels per unit, the same floor analysisFirst uses.
                    if (spaceY < 5)
                    {
                        spaceY = 5;
                    }
                }
                // No redraw happens when the clamp leaves the scale unchanged.
                if (spaceY == origin)
                {
                    return;
                }
                // The alarm line positions are derived from spaceY, so they must be recomputed
                // before drawing.
                series.analysisY();
                series.drawBoth();
                series.panelMap.Invalidate();
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        public void streachHSmall()
        {
            // Halves the strip width; streachHBig below doubles it.
            int offsetCX = -areaWidth/2;
            streachHAreaWidth(offsetCX);
        }

        public void streachHBig()
        {
            streachHAreaWidth(areaWidth);
        }

        public void streachHAreaWidth(int offsetCX)
        {
            try
            {
                int noteCount = series.noteList.Count;
                // Without notes there is nothing to scale, and the width limit below divides by
                // the note count.
                if (noteCount <= 0)
                {
                    return;
                }
                int origin = areaWidth;
                areaWidth += offsetCX;
                if (offsetCX > 0)
                {
                    // Caps zoom-in at 150 pixels per note, so 10 notes allow a width of at most
                    // 1500.
                    if (areaWidth / noteCount > 150)
                    {
                        areaWidth = noteCount * 150;
                    }
                }
                else
                {
                    // Zoom-out stops when the strip is as narrow as the visible window.
                    if (areaWidth < showCX)
                    {
                        areaWidth = showCX;
                    }
                }
                if (origin == areaWidth)
                {
                    return;
                }
                // Keeps the same relative point in the middle. With v 0.5 and the width going from
                // 530 to 1060, centerX moves from 265 to 530.
                centerX = (int)(v * areaWidth);
                // Only spaceX and the data layer change here; the axis layer does not depend on
                // the horizontal scale.
                series.analysisX();
                series.drawData();
                series.panelMap.Invalidate();
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        public void moveLeft()
        {
            moveCenterX(-moveCX, true);
        }

        public void moveRight()
        {
            moveCenterX(moveCX, true);
        }

        public void moveCenterX(int moveCX, bool needFresh)
        {
            try
            {
                // Clamps the move so the visible window stays inside the strip, with centerX
                // between halfCX and areaWidth - halfCX. At areaWidth 1060, halfCX 265 and centerX
                // 530, a move of 371 is cut to 265, ending at 795.
                if (centerX + moveCX < halfCX)
                {
                    moveCX = halfCX - centerX;
                }
                else if (centerX + moveCX > (areaWidth - halfCX))
                {
                    moveCX = areaWidth - halfCX - centerX;
                }
                int origin = centerX;
                centerX += moveCX;
                if (centerX == origin)
                {
                    return;
                }
                // Stores the new relative position, so a later horizontal zoom keeps this view
                // centred.
                v = (float)centerX / areaWidth;
                series.analysisX();
                series.drawData();
                // With needFresh false the panel is not invalidated here; the new composite shows
                // on the next repaint or mouse move.
                if (needFresh)
                {
                    series.panelMap.Invalidate();
                }
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        public void drawAdjust(Graphics gph, SimuHead head)
        {
            try
            {
                /*调节区边界*/
                PointF[] tri = new PointF[3];
                // Filled arrowhead pointing right at the end of the horizontal axis, at (ePt.X,
                // cPt.Y).
                tri[0] = new PointF(ePt.X + 15, cPt.Y);
                tri[1] = new PointF(ePt.X, cPt.Y - 8);
                tri[2] = new PointF(ePt.X, cPt.Y + 8);
                gph.DrawPolygon(Pens.Black, tri);
                gph.FillPolygon(Brushes.Black, tri);

                PointF[] tri1 = new PointF[3];
                // Filled arrowhead pointing up at the top of the vertical axis.
                tri1[0] = new PointF(cPt.X, sPt.Y - 15);
                tri1[1] = new PointF(cPt.X - 8, sPt.Y);
                tri1[2] = new PointF(cPt.X + 8, sPt.Y);
                gph.DrawPolygon(Pens.Black, tri1);
                gph.FillPolygon(Brushes.Black, tri1);
                /*sPt特殊文字*/
                Font font = new Font("宋体", 11);
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Near;
                // sPt.X equals sPt.Y, both margin, so the unit name sits just above the top of the
                // y axis.
                gph.DrawString(head.unitName, font, Brushes.Black, new PointF(cPt.X + 10, sPt.X - 10), format);
                format.Alignment = StringAlignment.Far;
                string unitTimeStr = string.Format("{0} ms", head.unitTime);
                // Right-aligned so the text ends at the arrow tip, 30 pixels above the horizontal
                // axis.
                gph.DrawString(unitTimeStr, font, Brushes.Black, new PointF(ePt.X + 15, cPt.Y - 30), format);
                string beginTimeStr = Common.GetTimeStr(head.beginTime);
                string endTimeStr = Common.GetTimeStr(head.endTime);
                string str = string.Format("抓取时间：{0} -- {1}  最大值：{2}  最小值：{3}",
                    beginTimeStr, endTimeStr, head.maxValue, head.minValue);
                // Header line with the capture time span and the value range, drawn 3 pixels from
                // the panel top.
                gph.DrawString(str, font, Brushes.Black, new PointF(cPt.X + 100, 3));
                font.Dispose();
                format.Dispose();

                drawOther(gph, head);//增加直线
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        private void drawOther(Graphics gph, SimuHead head)
        {
            try
            {
                Font font = new Font("宋体", 11);
                int mw = 10;
                int mh = 8;
                int ml = 5;
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Far;
                int y;
                int value1 = head.centerValue;
                // Draws labels and ticks from the centre value upward in unitValue steps, until
                // the value passes maxValue or the tick reaches the plot top. With centre 50,
                // unitValue 10, spaceY 5 and cPt.Y 200, the ticks fall at y 200, 150, 100 and so
                // on.
                while (true)
                {
                    y = cPt.Y - spaceY * (value1 - head.centerValue);
                    if (value1 > head.maxValue || y <= sPt.Y)
                    {
                        break;
                    }
                    // Labels are right-aligned to end 10 pixels left of the axis and raised 8
                    // pixels to sit level with the 5-pixel tick.
                    gph.DrawString(series.head.getValueStr(value1), font, Brushes.Black, new Point(cPt.X - mw, y - mh), format);
                    gph.DrawLine(Pens.Black, cPt.X - ml, y, cPt.X, y);
                    value1 += head.unitValue;
                }
                // The downward pass starts one step below the centre, so the centre tick is not
                // drawn twice. It stops below minValue or at the plot bottom.
                value1 = head.centerValue - head.unitValue;
                while (true)
                {
                    y = cPt.Y - spaceY * (value1 - head.centerValue);
                    if (value1 < head.minValue || y >= ePt.Y)
                    {
                        break;
                    }
                    gph.DrawString(series.head.getValueStr(value1), font, Brushes.Black, new Point(cPt.X - mw, y - mh), format);
                    gph.DrawLine(Pens.Black, cPt.X - ml, y, cPt.X, y);
                    value1 -= head.unitValue;
                }
                //画2个报警线
                if (highAlarmY > sPt.Y && highAlarmY < ePt.Y)
                {
                    gph.DrawLine(Pens.Red, cPt.X, highAlarmY, ePt.X, highAlarmY);
                }
                if (lowAlarmY > sPt.Y && lowAlarmY < ePt.Y)
                {
                    gph.DrawLine(Pens.Red, cPt.X, lowAlarmY, ePt.X, lowAlarmY);
                }
                //画2个直线边界
                Pen pen = new Pen(Color.Blue, 2);
                gph.DrawLine(pen, cPt.X, sPt.Y, cPt.X, ePt.Y);
                gph.DrawLine(pen, cPt.X, cPt.Y, ePt.X, cPt.Y);
                pen.Dispose();
                font.Dispose();
                format.Dispose();
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }
    }
}
