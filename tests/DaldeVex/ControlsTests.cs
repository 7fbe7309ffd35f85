/*
 * Each test drives the WinForms controls synchronously on the test thread. The first test checks
 * that ProgressTip.open shows the dialog, runs the handler once the dialog is up, and returns only
 * after the dialog closes, so results gathered in the handler are checked right after. The second
 * checks ListGroupPanel layout: collapsing a group shifts the groups below it by expandHeight, and
 * a width set on the shared header's column is copied to each group's list. The third checks
 * ColumnSorter ordering. Each test disposes the forms it creates.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DaldeVex;
using Xunit;

namespace Tests.DaldeVex
{
    /// <summary>
    /// The progress dialog, the list group panel and the column sorter.
    /// </summary>
    public class ControlsTests
    {
        [Fact]
        public void TheProgressDialogRunsItsHandlerOnceShownWhichSetsTheTipAndClosesIt()
        {
            ProgressTip tip = new ProgressTip();
            List<string> shownTips = new List<string>();
            // open does not return until the handler has closed the dialog, so shownTips is
            // already filled when the next assert runs.
            tip.open(t =>
            {
                t.setTip("完成50%");
                // The tip shows in the first control of the most recently opened form, the dialog
                // itself.
                shownTips.Add(Application.OpenForms.Cast<Form>().Last().Controls[0].Text);
                t.close();
            });
            Assert.Equal(new[] { "完成50%" }, shownTips);
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Text == "进度");

            // the work runs on a thread of its own, as open() directs, where touching the dialog
            // directly throws once such calls are checked
            Control.CheckForIllegalCrossThreadCalls = true;
            List<System.Exception> errors = new List<System.Exception>();
            ProgressTip worker = new ProgressTip();
            // The handler only starts the thread and returns, so open has to keep the dialog up
            // until the thread closes it.
            worker.open(t => new System.Threading.Thread(() =>
            {
                try
                {
                    t.setTip("完成100%");
                    t.close();
                }
                catch (System.Exception e)
                {
                    errors.Add(e);
                    Form dialog = Application.OpenForms.Cast<Form>().Last();
                    // On failure the dialog is closed through its own thread, so open still
                    // returns and the error gets reported instead of hanging the test.
                    dialog.BeginInvoke(new MethodInvoker(dialog.Close));
                }
            }).Start());
            Control.CheckForIllegalCrossThreadCalls = false;
            Assert.Empty(errors);
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Text == "进度");
        }

        private static ListGroupView group(string name, int rows)
        {
            ListGroupView grp = new ListGroupView();
            grp.GroupName = name;
            for (int i = 0; i < rows; i++)
            {
                grp.addItem(new ListViewItem(name + i));
            }
            return grp;
        }

        [Fact]
        public void CollapseAndExpandMoveTheLaterGroupsAndColumnWidthsAreMirrored()
        {
            Form frm = new Form();
            // The last argument is true, and columns added to the panel then appear in every
            // group's list, as the count of 2 checked below shows.
            ListGroupPanel panel = ListGroupPanel.create(0, 0, 400, 500, true);
            frm.Controls.Add(panel);
            panel.addColumn(new ColumnHeader { Text = "名称", Width = 100 });
            panel.addColumn(new ColumnHeader { Text = "状态", Width = 80 });
            ListGroupView first = group("一", 3), second = group("二", 2), third = group("三", 1);
            panel.addGroup(first);
            panel.addGroup(second);
            panel.addGroup(third);
            frm.Show();
            panel.shown();

            // a taller window stretches the panel but not its header and lists
            frm.Height += 200;
            // The first child is the shared header list, which keeps its 24-pixel height when the
            // window grows.
            ListView header = (ListView)panel.Controls[0];
            Assert.Equal(24, header.Height);
            Assert.Equal(first.expandHeight, first.lstContent.Height);
            int secondTop = second.headerPanel.Top, thirdTop = third.lstContent.Top;
            Assert.Equal(first.lstContent.Bottom, secondTop);
            Assert.Equal(2, first.lstContent.Columns.Count);
            first.collapse();
            Assert.Equal("+", first.labelCollapse.Text);
            Assert.False(first.lstContent.Visible);
            // Collapsing the first group moves every later header and list up by its expandHeight.
            Assert.Equal(secondTop - first.expandHeight, second.headerPanel.Top);
            Assert.Equal(thirdTop - first.expandHeight, third.lstContent.Top);
            second.collapse();
            // expandAll restores the positions recorded before both collapses and sets the label
            // back to "-".
            panel.expandAll();
            Assert.Equal(secondTop, second.headerPanel.Top);
            Assert.Equal(thirdTop, third.lstContent.Top);
            Assert.Equal("-", first.labelCollapse.Text);

            // Widening a header column copies the new width to that column in each group.
            header.Columns[1].Width = 150;
            Assert.All(new[] { first, second, third }, g => Assert.Equal(150, g.lstContent.Columns[1].Width));
            frm.Dispose();
        }

        private static ListView sortable(params string[] texts)
        {
            ListView lst = new ListView();
            lst.View = View.Details;
            Form frm = new Form();
            frm.Controls.Add(lst);
            // Each list sits in a shown form, and the loop at the end disposes those forms.
            frm.Show();
            lst.Columns.Add("a");
            lst.Columns.Add("b");
            foreach (string text in texts)
            {
                lst.Items.Add(new ListViewItem(new[] { "x", text }));
            }
            return lst;
        }

        private static string[] order(ListView lst)
        {
            return lst.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();
        }

        [Fact]
        public void ColumnsSortAsAddressesNumbersOrTextAndTheSameColumnTogglesTheOrder()
        {
            ListView ips = sortable("192.168.1.20", "192.168.1.3", "10.0.0.1");
            ColumnSorter.columnClick_Sorter(ips, new ColumnClickEventArgs(1));
            Assert.Equal(new[] { "10.0.0.1", "192.168.1.3", "192.168.1.20" }, order(ips));
            ColumnSorter.columnClick_Sorter(ips, new ColumnClickEventArgs(1));
            // A second click on the same column reverses the order.
            Assert.Equal(new[] { "192.168.1.20", "192.168.1.3", "10.0.0.1" }, order(ips));

            ListView numbers = sortable("20", "3", "100");
            ColumnSorter.columnClick_Sorter(numbers, new ColumnClickEventArgs(1));
            Assert.Equal(new[] { "3", "20", "100" }, order(numbers));

            ListView texts = sortable("beta", "Alpha", "20");
            ColumnSorter.columnClick_Sorter(texts, new ColumnClickEventArgs(1));
            // In text that is not all addresses or all numbers, "20" sorts before "Alpha", and
            // "Alpha" before "beta".
            Assert.Equal(new[] { "20", "Alpha", "beta" }, order(texts));
            // Clicking another column switches the sorter to that column and starts again at
            // Ascending.
            ColumnSorter.columnClick_Sorter(texts, new ColumnClickEventArgs(0));
            Assert.Equal(0, ((ColumnSorter)texts.ListViewItemSorter).col);
            Assert.Equal(SortOrder.Ascending, ((ColumnSorter)texts.ListViewItemSorter).order);
            foreach (ListView lst in new[] { ips, numbers, texts })
            {
                lst.FindForm().Dispose();
            }
        }
    }
}
