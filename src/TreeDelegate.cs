using System;
using AppKit;
using Foundation;

namespace MsgViewer
{
    /// <summary>
    /// Each tree row is a checkbox titled with the node's Name: checked marks the node for removal (State 2),
    /// unchecked returns it to State 1.
    /// </summary>
    public class TreeDelegate : NSOutlineViewDelegate
    {
        public TreeDelegate(TreeDataSource dataSource)
        {
        }

        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            var node = (Node)item;
            var checkBox = new NSButton
            {
                Title = node.Name,
                State = node.State == 2 ? NSCellStateValue.On : NSCellStateValue.Off
            };

            checkBox.SetButtonType(NSButtonType.Switch);
            checkBox.Activated += (object sender, EventArgs e) =>
            {
                node.State = checkBox.State == NSCellStateValue.On ? 2 : 1;
            };

            return checkBox;
        }
    }
}
