using AppKit;

namespace MsgViewer
{
    // The data source that ViewWillAppear makes for the Tab22 table; no job fills it.
    public class Tab22TableDataSource : NSTableViewDataSource
    {
    }
}
