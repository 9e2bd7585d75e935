using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    public class TreeViewSwitch : TreeView
    {
        private IContainer components;
        private TreeViewNodeToUC root;

        /// <summary>
        /// Owned components are disposed only on an explicit Dispose, not from the finalizer path,
        /// and before base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        public TreeViewSwitch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// params lets callers list names one by one. Hidden nodes are taken out of the tree and
        /// shown again at their recorded place; names of no node are skipped.
        /// </summary>
        public void VisibleChildFromName(bool bVisible, params string[] childNames)
        {
            foreach (string name in childNames)
            {
                TreeViewNodeToUC node = FindChild(name);
                if (node == null) continue;
                TreeNodeCollection col = node.ParentNode == root ? Nodes : node.ParentNode.Nodes;
                if (!bVisible)
                {
                    col.Remove(node);
                }
                else if (!col.Contains(node))
                {
                    int index = 0;
                    foreach (TreeViewNodeToUC sibling in node.ParentNode.Childen)
                    {
                        if (sibling == node) break;
                        if (col.Contains(sibling)) index++;
                    }
                    col.Insert(index, node);
                }
            }
        }

        /// <summary>
        /// The checked nodes when CheckBoxes is on, else the selected node; empty when there is none.
        /// </summary>
        public List<TreeViewNodeToUC> SelectedNodes
        {
            get
            {
                return GetAllNodes().FindAll(n => CheckBoxes ? n.Checked : n == SelectedNode);
            }
        }

        /// <summary>
        /// Records the present nodes under a root of their own, so hidden ones can be put back.
        /// </summary>
        public void InitilizeParentChildenRelation()
        {
            root = new TreeViewNodeToUC();
            foreach (TreeViewNodeToUC node in Nodes)
            {
                node.ParentNode = root;
                root.Childen.Add(node);
                RecordParentChilden(node);
            }
        }

        protected void RecordParentChilden(TreeViewNodeToUC node)
        {
            node.Childen.Clear();
            foreach (TreeViewNodeToUC child in node.Nodes)
            {
                child.ParentNode = node;
                node.Childen.Add(child);
                RecordParentChilden(child);
            }
        }

        /// <summary>
        /// Searches the recorded nodes, hidden ones included; null when no node has the name.
        /// </summary>
        public TreeViewNodeToUC FindChild(string childName)
        {
            if (root == null) InitilizeParentChildenRelation();
            return FindChild(childName, root);
        }

        protected TreeViewNodeToUC FindChild(string childName, TreeViewNodeToUC parent)
        {
            foreach (TreeViewNodeToUC child in parent.Childen)
            {
                TreeViewNodeToUC found = child.Name == childName ? child : FindChild(childName, child);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// The shown nodes, filtered by name and text unless these are "" (the default).
        /// </summary>
        public List<TreeViewNodeToUC> GetAllNodes(string name = "", string text = "")
        {
            List<TreeViewNodeToUC> all = new List<TreeViewNodeToUC>();
            foreach (TreeViewNodeToUC node in Nodes)
            {
                all.Add(node);
                all.AddRange(GetSubNodes(node));
            }
            return all.FindAll(n => (name == "" || n.Name == name) && (text == "" || n.Text == text));
        }

        public List<TreeViewNodeToUC> GetSubNodes(TreeViewNodeToUC item)
        {
            List<TreeViewNodeToUC> subs = new List<TreeViewNodeToUC>();
            foreach (TreeViewNodeToUC child in item.Nodes)
            {
                subs.Add(child);
                subs.AddRange(GetSubNodes(child));
            }
            return subs;
        }

        /// <summary>
        /// True when a node above the selected node is named ancestorName.
        /// </summary>
        public bool SelIsPosterityOf(string ancestorName)
        {
            for (TreeNode node = SelectedNode == null ? null : SelectedNode.Parent; node != null; node = node.Parent)
            {
                if (node.Name == ancestorName) return true;
            }
            return false;
        }

        /// <summary>
        /// Brings the clicked node's UC to the front, then defers to base, so NodeMouseClick still fires.
        /// </summary>
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            TreeViewNodeToUC node = e.Node as TreeViewNodeToUC;
            if (node != null && node.UC != null)
            {
                node.UC.Visible = true;
                node.UC.BringToFront();
            }
            base.OnNodeMouseClick(e);
        }
    }
}
