using System.Collections;
using System.Windows.Forms;

namespace Azukeru
{
    /// <summary>
    /// Sorts ListView items by the text of one column. Setting the same column again reverses
    /// the order; another column starts ascending.
    /// </summary>
    public class ListViewItemComparer : IComparer
    {
        public enum ComparerMode
        {
            String,
        };

        public ComparerMode[] ColumnModes;
        private int column;
        private SortOrder order = SortOrder.Ascending;

        public int Column
        {
            set
            {
                if (column == value)
                {
                    order = (order == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
                }
                else
                {
                    order = SortOrder.Ascending;
                }
                column = value;
            }
        }

        public int Compare(object x, object y)
        {
            int result = string.Compare(((ListViewItem)x).SubItems[column].Text, ((ListViewItem)y).SubItems[column].Text);
            return (order == SortOrder.Descending) ? -result : result;
        }
    }
}
