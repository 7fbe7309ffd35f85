/*
 * Shows several collapsible groups of ListView rows under one shared column header inside a
 * scrolling panel. Callers add columns and groups, then call shown(). shown() places the header
 * ListView at the top and stacks each group's header panel and content list below it. It also
 * copies the header's columns and display settings into each group list. Column-width changes on
 * the header are copied to the same column of every group list. When a group expands or collapses,
 * it calls back into adjustForExpand or adjustForCollapsed, which move every later group by that
 * group's expandHeight.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace DaldeVex
{
    public class ListGroupPanel : UserControl
    {
        /// <summary>
        /// Only this list shows column headers. The group lists hide theirs and receive cloned
        /// copies of these columns.
        /// </summary>
        private ListView headerView;
        private List<ListGroupView> grpList;

        public ListGroupPanel()
        {
            try
            {
                this.AutoScroll = true;
                this.BackColor = Color.WhiteSmoke;

                this.headerView = new ListView();
                this.headerView.FullRowSelect = true;
                this.headerView.GridLines = true;
                this.headerView.View = View.Details;

                // Scrolling is left to the panel's AutoScroll, so no list scrolls on its own.
                this.headerView.Scrollable = false;

                // A 1×24 image list gives rows a 24-pixel minimum height. shown() hands the same
                // list to every group list, so their rows match.
                ImageList blank = new ImageList();
                blank.ImageSize = new Size(1, 24);
                this.headerView.SmallImageList = blank;

                this.grpList = new List<ListGroupView>();
            }
            catch (System.Exception ex)
            {
                Often.trace(ex);
            }
        }

        public void addColumn(ColumnHeader header)
        {
            try
            {
                this.headerView.Columns.Add(header);
            }
            catch (System.Exception ex)
            {
                Often.trace(ex);
            }
        }

        public void addGroup(ListGroupView group)
        {
            try
            {
                // The back-reference lets the group report its expand and collapse to this panel.
                group.parentPanel = this;
                this.grpList.Add(group);
            }
            catch (System.Exception ex)
            {
                Often.trace(ex);
            }
        }

        public void shown()
        {
            try
            {
                // Layout starts from scratch: all child controls are removed and then added again
                // in order.
                this.Controls.Clear();
                this.Controls.Add(this.headerView);
                this.headerView.Left = 0;
                this.headerView.Top = 0;
                this.headerView.Height = 24;
                this.headerView.BackColor = this.BackColor;
                
                this.headerView.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;

                // Leaves 30 pixels on the right. For example, a 300-pixel-wide panel gives a
                // 270-pixel header, group panels and lists.
                int headerWidth = this.Width - 5 - 25;
                this.headerView.Width = headerWidth;

                int index = 0;
                int tt = 0;
                // Running y-position. Each group's header panel and list are placed below the
                // previous ones.
                int top = this.headerView.Height;

                foreach (ListGroupView grpView in this.grpList)
                {
                    Panel grpPanel = grpView.headerPanel;
                    this.Controls.Add(grpPanel);
                    grpPanel.Left = 0;
                    grpPanel.Top = top;
                    grpPanel.Width = headerWidth;
                    top += grpPanel.Height;

                    // Each channel is 10 darker, e.g. WhiteSmoke (245,245,245) gives
                    // (235,235,235). The byte cast wraps a channel below 10 around to a high
                    // value.
                    byte r = (byte)(this.BackColor.R - 10);
                    byte g = (byte)(this.BackColor.G - 10);
                    byte b = (byte)(this.BackColor.B - 10);
                    Color clr = Color.FromArgb(r, g, b);
                    grpPanel.BackColor = clr;

                    ListView lstView = grpView.lstContent;
                    this.Controls.Add(lstView);
                    lstView.Scrollable = false;
                    lstView.HeaderStyle = ColumnHeaderStyle.None;
                    lstView.FullRowSelect = this.headerView.FullRowSelect;
                    lstView.GridLines = this.headerView.GridLines;
                    lstView.View = this.headerView.View;
                    lstView.MultiSelect = this.headerView.MultiSelect;
                    lstView.LargeImageList = this.headerView.LargeImageList;
                    lstView.SmallImageList = this.headerView.SmallImageList;
                    lstView.StateImageList = this.headerView.StateImageList;
                    lstView.HideSelection = this.headerView.HideSelection;
                    lstView.BackColor = this.headerView.BackColor;
                    lstView.BorderStyle = BorderStyle.None;
                    lstView.Name = "lstview" + tt;               
                    lstView.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;

                    ++tt;

                    // Clones are needed because a ColumnHeader can belong to only one ListView.
                    // Each call of shown() appends another full set to every group list.
                    foreach (ColumnHeader header in headerView.Columns)
                    {
                        lstView.Columns.Add((ColumnHeader)header.Clone());
                    }

                    lstView.Left = 0;
                    lstView.Top = top;
                    lstView.Width = headerWidth;

                    // The height is one row per item plus one extra row, e.g. 3 items with
                    // 24-pixel rows give 96. An empty list gets 5 pixels.
                    index = 5;
                    if (lstView.Items.Count > 0)
                    {
                        ListViewItem item = lstView.Items[0];
                        index = item.Bounds.Height;
                        index *= (lstView.Items.Count + 1);
                    }
                    lstView.Height = index;
                    top += lstView.Height;

                    // This value is how far later groups move when this group collapses or expands
                    // again.
                    grpView.expandHeight = lstView.Height;
                }

                // Each call to shown() adds one more subscription.
                this.headerView.ColumnWidthChanged += new ColumnWidthChangedEventHandler(listView_ColumnWidthChanged);

            }
            catch (System.Exception ex)
            {
                Often.trace(ex);
            }
        }

        public void expandAll()
        {
            try
            {
                foreach (ListGroupView grp in this.grpList)
                {
                    grp.expand();
                }
            }
            catch (System.Exception Exp)
            {
                Often.trace(Exp);
            }
        }

        public void collapseAll()
        {
            try
            {
                foreach (ListGroupView grp in this.grpList)
                {
                    grp.collapse();
                }
            }
            catch (System.Exception Exp)
            {
                Often.trace(Exp);
            }
        }

        public void adjustForExpand(ListGroupView group)
        {
            this.adjustReal(group, true);
        }

        public void adjustForCollapsed(ListGroupView group)
        {
            this.adjustReal(group, false);
        }

        /// <summary>
        /// Walks grpList in order and shifts only the groups after the given one: up on collapse,
        /// down on expand. For example, collapsing a group with expandHeight 96 moves every later
        /// header and list up 96 pixels.
        /// </summary>
        private void adjustReal(ListGroupView group, bool isExpand)
        {
            try
            {
                bool tag = false;

                foreach (ListGroupView grp in this.grpList)
                {
                    if (grp == group)
                    {
                        tag = true;
                    }
                    else
                    {
                        if (tag)
                        {
                            if (isExpand)
                            {
                                grp.headerPanel.Top += group.expandHeight;
                                grp.lstContent.Top += group.expandHeight;
                            }
                            else
                            {
                                grp.headerPanel.Top -= group.expandHeight;
                                grp.lstContent.Top -= group.expandHeight;
                            }
                        }
                    }
                }
            }
            catch (System.Exception Exp)
            {
                Often.trace(Exp);
            }
        }

        private void listView_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            try
            {
                // Relies on each group list having the header's columns at the same indices, which
                // shown() sets up by cloning them in order.
                int columnIndex = e.ColumnIndex;
                int columnWidth = headerView.Columns[columnIndex].Width;
                foreach (ListGroupView grp in this.grpList)
                {
                    grp.lstContent.Columns[columnIndex].Width = columnWidth;
                }
            }
            catch (System.Exception Exp)
            {
                Often.trace(Exp);
            }
        }

        /// <summary>
        /// Returning the current position keeps the panel from scrolling when a child control gains
        /// focus, such as when a list row is clicked.
        /// </summary>
        protected override Point ScrollToControl(Control activeControl)
        {
            return this.AutoScrollPosition;
        }

        /// <summary>
        /// Factory for a bordered panel. With autoStreath set, the panel is anchored on all four
        /// sides so it resizes with its parent. Returns null if construction throws.
        /// </summary>
        public static ListGroupPanel create(int x, int y, int width, int height, bool autoStreath)
        {
            try
            {
                ListGroupPanel panel = new ListGroupPanel();

                if (autoStreath)
                {
                    panel.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top
                    | AnchorStyles.Bottom;
                }

                panel.AutoScroll = true;
                panel.BackColor = Color.WhiteSmoke;
                panel.BackgroundImageLayout = ImageLayout.Center;
                panel.BorderStyle = BorderStyle.FixedSingle;
                panel.Location = new System.Drawing.Point(x, y);
                panel.Size = new System.Drawing.Size(width, height);
                panel.TabIndex = 0;

                return panel;
            }
            catch (System.Exception Exp)
            {
                Often.trace(Exp);
            }

            return null;
        }
    }
}
