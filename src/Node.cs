using System.Collections.Generic;
using Foundation;

namespace MsgViewer
{
    /// <summary>
    /// An item of the tree: the Desktop root (itemFlag 0), a folder (1) or a file (2). The outline view hands
    /// items back as NSObject, hence the base class.
    /// </summary>
    public class Node : NSObject
    {
        /// <param name="strRelativePath">the path below the chosen folder; no job reads it</param>
        /// <param name="iLeaf">1 for a file, 0 otherwise; no job reads it</param>
        public Node(string strName, string strFullName, string strRelativePath, int iItemFlag, int iLeaf)
        {
            Name = strName;
            FullName = strFullName;
            itemFlag = iItemFlag;
        }

        public string Name { get; set; }

        public string FullName { get; set; }

        public int itemFlag { get; set; }

        public Node Parent { get; set; }

        // 1 normal, 2 marked for removal.
        public int State { get; set; }

        public List<Node> NodeList { get; } = new List<Node>();

        public bool HasChildren
        {
            get
            {
                return NodeList.Count > 0;
            }
        }
    }
}
