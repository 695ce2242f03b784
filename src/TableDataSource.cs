/*
 * Holds the page-count rows that TableDelegate reads by index; the row count is the list's length.
 */
using System.Collections.Generic;
using AppKit;

namespace MsgViewer
{
    public class TableDataSource : NSTableViewDataSource
    {
        public List<Table> TableList = new List<Table>();

        public override nint GetRowCount(NSTableView tableView)
        {
            return TableList.Count;
        }
    }
}
