using AppKit;
using Foundation;

namespace MsgViewer
{
    /// <summary>
    /// The Desktop root is the only top-level item (row 0); a node's children are its NodeList.
    /// </summary>
    public class TreeDataSource : NSOutlineViewDataSource
    {
        readonly Node rootNode;

        public TreeDataSource(Node rootNode)
        {
            this.rootNode = rootNode;
        }

        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            return item == null ? 1 : ((Node)item).NodeList.Count;
        }

        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            return item == null ? rootNode : ((Node)item).NodeList[(int)childIndex];
        }

        public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            return ((Node)item).HasChildren;
        }
    }
}
