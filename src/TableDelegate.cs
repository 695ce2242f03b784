using AppKit;

namespace MsgViewer
{
    /// <summary>
    /// Gives each cell of the page-count table a text field: column Col1 shows FirstColumn, ... Col8 EightColumn.
    /// </summary>
    public class TableDelegate : NSTableViewDelegate
    {
        readonly TableDataSource dataSource;

        public TableDelegate(TableDataSource dataSource)
        {
            this.dataSource = dataSource;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            Table itm = dataSource.TableList[(int)row];
            string[] strColumns = { itm.FirstColumn, itm.SecondColumn, itm.ThirdColumn, itm.ForthColumn,
                itm.FifthColumn, itm.SixthColumn, itm.SeventhColumn, itm.EightColumn };

            return new NSTextField
            {
                StringValue = strColumns[int.Parse(tableColumn.Identifier.Substring(3)) - 1]
            };
        }
    }
}
