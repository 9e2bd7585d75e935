/*
 * Tree node that opens a control when clicked, and remembers its parent and children so a hidden
 * node can be put back in place.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// TreeViewSwitch的节点：点击时切换到UC；ParentNode/Childen记录原来的父子关系，
    /// 隐藏的节点据此放回原处
    /// </summary>
    public class TreeViewNodeToUC : TreeNode
    {
        public Control UC;
        public TreeViewNodeToUC ParentNode;
        public List<TreeViewNodeToUC> Childen = new List<TreeViewNodeToUC>();
    }
}
