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
        /// params lets callers list names one by one. The body is empty, so visibility never
        /// changes.
        /// </summary>
        public void VisibleChildFromName(bool bVisible, params string[] childNames)
        {
        }

        /// <summary>
        /// Returns null, not an empty list, so callers must test for null.
        /// </summary>
        public List<TreeViewNodeToUC> SelectedNodes
        {
            get
            {
                return null;
            }
        }

        public void InitilizeParentChildenRelation()
        {
        }

        protected void RecordParentChilden(TreeViewNodeToUC node)
        {
        }

        /// <summary>
        /// Both FindChild overloads return null for any name.
        /// </summary>
        public TreeViewNodeToUC FindChild(string childName)
        {
            return null;
        }

        protected TreeViewNodeToUC FindChild(string childName, TreeViewNodeToUC parent)
        {
            return null;
        }

        /// <summary>
        /// name and text default to "".
        /// </summary>
        public List<TreeViewNodeToUC> GetAllNodes(string name = "", string text = "")
        {
            return null;
        }

        public List<TreeViewNodeToUC> GetSubNodes(TreeViewNodeToUC item)
        {
            return null;
        }

        /// <summary>
        /// Returns true for any ancestorName.
        /// </summary>
        public bool SelIsPosterityOf(string ancestorName)
        {
            return true;
        }

        /// <summary>
        /// Only defers to base, so NodeMouseClick still fires.
        /// </summary>
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
        }
    }
}
