/*
 * Sorts ListView rows by one column. Two cells are compared as IPv4 addresses when both are, as
 * integers when both parse, and otherwise as case-insensitive text. columnClick_Sorter can be
 * attached as a ColumnClick handler: it installs a sorter on first use, flips the order when the
 * same column is clicked again, switches to ascending on a new column, and re-sorts. With order
 * None every pair compares equal.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace DaldeVex
{
    public class ColumnSorter : IComparer
    {
        /// <summary>
        /// Index of the sub-item compared; 0 is the item's own text.
        /// </summary>
        public int col;
        public SortOrder order;
        private CaseInsensitiveComparer compareObj;
        public ColumnSorter()
        {
            col = 0;
            order = SortOrder.None;
            compareObj = new CaseInsensitiveComparer();
        }

        public int Compare(Object x, Object y)
        {
            try
            {
                int result;
                ListViewItem itemx, itemy;
                string strDataX, strDataY;
                int intDataX, intDataY;

                itemx = (ListViewItem)x;
                itemy = (ListViewItem)y;
                strDataX = itemx.SubItems[col].Text;
                strDataY = itemy.SubItems[col].Text;
                // Both cells must be of the same kind for a numeric order, so a mixed pair such as
                // "12" and "abc" falls back to text comparison.
                if (IsIP(strDataX) && IsIP(strDataY))
                {
                    result = compareIp(strDataX, strDataY);
                }
                else if (int.TryParse(strDataX, out intDataX) && int.TryParse(strDataY, out intDataY))
                {
                    result = compareInt(intDataX, intDataY);
                }
                else
                {
                    result = compareObj.Compare(strDataX, strDataY);
                }
                // Descending negates the result, and any other order returns 0, leaving rows
                // unsorted.
                if (order == SortOrder.Ascending)
                {
                    return result;
                }
                if (order == SortOrder.Descending)
                {
                    return -result;
                }
                return 0;
            }
            catch (Exception ex)
            {
                Often.trace(ex);
                return 0;
            }
        }

        private bool IsIP(string strIp)
        {
            return Often.IP.isIpAddress(strIp);
        }
        private int compareInt(int x, int y)
        {
            if (x > y)
            {
                return 1;
            }
            if (x < y)
            {
                return -1;
            }
            return 0;
        }

        private int compareIp(string ipx, string ipy)
        {
            string[] partx, party;
            long itemx, itemy;
            try
            {
                partx = ipx.Split('.');
                party = ipy.Split('.');
                for (int i = 0; i < 4; i++)
                {
                    itemx = Convert.ToInt32(partx[i]);
                    itemy = Convert.ToInt32(party[i]);
                    if (itemx != itemy)
                    {
                        if (itemx > itemy)
                        {
                            return 1;
                        }
                        return -1;
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                Often.trace(ex);
                return 0;
            }
        }

        public static void columnClick_Sorter(Object sender, ColumnClickEventArgs e)
        {
            try
            {
                ListView lsvPackets = sender as ListView;
                // The first click on a list creates the sorter. col starts at 0, so a first click
                // on column 0 toggles from None to Ascending.
                if (null == lsvPackets.ListViewItemSorter)
                {
                    lsvPackets.ListViewItemSorter = new ColumnSorter();
                }
                ColumnSorter sorter = (ColumnSorter)lsvPackets.ListViewItemSorter;
                if (e.Column == sorter.col)
                {
                    if (sorter.order == SortOrder.Ascending)
                    {
                        sorter.order = SortOrder.Descending;
                    }
                    else
                    {
                        sorter.order = SortOrder.Ascending;
                    }
                }
                else
                {
                    sorter.col = e.Column;
                    sorter.order = SortOrder.Ascending;
                }
                lsvPackets.Sort();
            }
            catch (Exception ex)
            {
                Often.trace(ex);
            }
        }
    }
}
