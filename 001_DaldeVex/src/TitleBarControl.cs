/*
 * Lets the user drag a form by pressing the left mouse button on a chosen control, as if it were a
 * title bar. Mouse down records the offset from the cursor's screen position to the form's
 * top-left corner. Mouse move places the form at the cursor plus that offset, and mouse up ends
 * the drag.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DaldeVex
{
    public class TitleBarControl
    {
        private Form frm;
        private Control ctrl;
        private Point mouseOffset;
        private bool isMouseDown = false;
        public void setTitleBarControl(Form frm, Control ctrl)
        {
            try
            {
                this.frm = frm;
                this.ctrl = ctrl;
                this.ctrl.MouseDown +=new MouseEventHandler(ctrl_MouseDown);
                this.ctrl.MouseMove += new MouseEventHandler(ctrl_MouseMove);
                this.ctrl.MouseUp += new MouseEventHandler(ctrl_MouseUp);

            }
            catch (Exception ex)
            {
                Often.trace(ex);
            }
        }

        private void ctrl_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                Control ctrl = (Control)sender;
                if (e.Button == MouseButtons.Left)
                {
                    int xOffset;
                    int yOffset;
                    if (frm.FormBorderStyle == FormBorderStyle.None)
                    {
                        // Borderless example: a press at (5, 3) in a control at (10, 20) gives an
                        // offset of (-15, -23). With the cursor at screen (415, 223), the form
                        // moves to (400, 200), keeping the grabbed point under the cursor.
                        xOffset = -e.X - ctrl.Left;
                        yOffset = -e.Y - ctrl.Top;
                    }
                    else
                    {
                        // A bordered form's client area sits below the caption and inside the
                        // frame, so those sizes are subtracted too.
                        xOffset = -e.X - ctrl.Left - SystemInformation.FrameBorderSize.Width;
                        yOffset = -e.Y - ctrl.Top - SystemInformation.CaptionHeight;
                    }
                    mouseOffset.X = xOffset;
                    mouseOffset.Y = yOffset;
                    isMouseDown = true;
                }
            }
            catch (Exception ex)
            {
                Often.trace(ex);
            }
        }

        private void ctrl_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isMouseDown = false;
            }
        }

        private void ctrl_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                // Uses the screen position rather than e.X and e.Y, which are relative to the
                // control that is itself moving.
                Point mousePos = Control.MousePosition;
                mousePos.Offset(mouseOffset.X, mouseOffset.Y);
                frm.Location = mousePos;
            }
        }
    }
}
