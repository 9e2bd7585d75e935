/*
 * Connects WinForms controls to the controllers held by ConMan. Each control named in UIDic gets a
 * shallow clone of its UIDic table. That clone is stored under the control in the shared
 * UCsExCollection.ucCollection, and the control is bound through ConMan to each controller id that
 * UICntEleParser lists in the table and ConMan resolves. UpdateCtrlDic and
 * GetCtrlDicAndParseController walk a control tree depth first, parent before children, and
 * RemoveObjFromControllers walks it the same way to undo the binding. ConMan must be set before
 * binding or removal, and while UIDic is null no control gets a table.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Collections.Generic;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.MemUIRefEx;

namespace VelriFen.ControllerFrame
{
    /// <summary>
    /// UI和205P的对应关系的数据处理器，存储逻辑规则需要
    /// </summary>
    public class UIControllerBinderBase
    {

        /// <summary>
        ///实例 205P的控制器的实例
        /// </summary>
        protected ControllersManager conMan;

        //属性：205P的控制器的实例
        public virtual ControllersManager ConMan
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return conMan; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { conMan = value; }
        }


        //UI的属性和控制器的MEM关联列表
        protected UICntDic uiDic;

        //属性：UI的属性和控制器的MEM关联列表
        public virtual UICntDic UIDic
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return uiDic; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { uiDic = value; }
        }


        #region 核心函数

        /// <summary>
        /// 将UI控件和项目控制中心绑定
        /// </summary>
        /// <param name="ctrl">UI控件</param>
        /// <param name="ctrlDic">为UI控件建立的内存和恒牌对应的Hashtable</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void BindCtrlToController(Object ctrl, Hashtable ctrlDic)
        {
            // The table is registered and its controllers bound before the loop asks ConMan for
            // the controllers of ctrl.
            AddCtrlDic2Con(ctrl, ctrlDic);
            foreach (ControllerBase c in ConMan.Controllers(ctrl))
            {
                // Each controller refreshes its own table with UpdateCtrlDic before the control is
                // added to it with AddUIEle.
                c.UpdateCtrlDic();
                c.AddUIEle(ctrl, ctrlDic);
            }
        }

        //遍历更新模块列表和UIMAP表
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void GetCtrlDicAndParseController(Control ctrl)
        {
            // 先为整棵控件树登记控件表，再由每个控制器自己取走绑定到它的控件
            AddCtrlDicTree(ctrl);
            // This loop runs only after AddCtrlDicTree has registered every control of the tree
            // that has a UIDic entry.
            foreach (ControllerBase c in ConMan.Controllers(true))
            {
                c.UpdateCtrlDicAndParseController();
            }
        }

        protected void AddCtrlDicTree(Control ctrl)
        {
            Hashtable ctrlDic = NewCtrlDic(ctrl);
            // A control with no UIDic entry is skipped, but its children are still visited below.
            if (ctrlDic != null)
            {
                AddCtrlDic2Con(ctrl, ctrlDic);
            }
            foreach (Control c in ctrl.Controls)
            {
                AddCtrlDicTree(c);
            }
        }

        /// <summary>
        /// 按控件名从UIDic取出控件表的一份拷贝（地址对象共用）；没有定义的控件为null
        /// </summary>
        protected Hashtable NewCtrlDic(Object ctrl)
        {
            Control c = ctrl as Control;
            // The lookup is by control name; a non-Control object, a null UIDic, a missing name or
            // an entry that is not a Hashtable all give null.
            Hashtable ht = c == null || UIDic == null ? null : UIDic[c.Name] as Hashtable;
            // Each control gets its own table, so the key writes in UpdateCtrlDicAtom(Hashtable)
            // never change the UIDic template.
            return ht == null ? null : (Hashtable)ht.Clone();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void panelCtrl_Click(object sender, EventArgs e)
        {


        }

        //更新当前更新的控件的在UIDic的信息

        //使用Ctrl-->UICFG的那个hashtable
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void UpdateCtrlDicAtom(Hashtable ctrlDic)
        {
            // 同一instanceName的已绑定控件的表换成ctrlDic的内容
            foreach (Hashtable ht in UCsExCollection.GetInstance().ucCollection.Values)
            {
                // The reference test skips the source table itself; static Equals treats two
                // missing instanceName values as equal, so tables without one all match each
                // other.
                if (ht != ctrlDic && Equals(ht["instanceName"], ctrlDic["instanceName"]))
                {
                    foreach (DictionaryEntry de in ctrlDic)
                    {
                        // Keys in ctrlDic overwrite the same keys in ht, and keys found only in ht
                        // are kept.
                        ht[de.Key] = de.Value;
                    }
                }
            }
        }



        //将该对象加入到uiDic中国
        //此函数会修改ControllerManager对象
        //返回插入该对象的对应的hashtable
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual Hashtable UpdateCtrlDicAtom(Object ctrl, Boolean bRemoveFromCons = false)
        {

            Hashtable ctrlDic = GetCtrlDic(ctrl);
            if (bRemoveFromCons)
            {
                // On the removal path the table found is returned, or null when ctrl was never
                // registered, in which case nothing is removed.
                if (ctrlDic != null)
                {
                    RemoveObjFromControllers(ctrl, ctrlDic);
                }
                return ctrlDic;
            }
            // Only an unregistered control gets a new clone and binding; a registered control
            // keeps its table and is not bound again.
            if (ctrlDic == null)
            {
                ctrlDic = NewCtrlDic(ctrl);
                if (ctrlDic != null)
                {
                    BindCtrlToController(ctrl, ctrlDic);
                }
            }
            return ctrlDic;
        }

        //更新当前控件对应的表
        //传入最顶级的控件
        //此函数会修改UIMapDic的uiCtrlDic中的对象，使得uiCtrlDic更新为最新的和ControllerFrame中的对象关联
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void UpdateCtrlDic(Object ctrl)
        {
            // Each control is handled on its own, so a child is still registered when its parent
            // has no table.
            UpdateCtrlDicAtom(ctrl);
            if (ctrl is Control)
            {
                foreach (Control c in ((Control)ctrl).Controls)
                {
                    UpdateCtrlDic(c);
                }
            }
        }


        //将控制器的对象的从集合里面清除
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RemoveObjFromControllers(Object ctrl, Hashtable ctrlDic = null)
        {
            // Order is controllers first, then the ConMan binding, then the shared table entry,
            // and then each child in the same way.
            foreach (ControllerBase c in ConMan.Controllers(ctrl))
            {
                c.RemoveUIEle(ctrl);
            }
            ConMan.Unbind(ctrl);
            UCsExCollection.GetInstance().ucCollection.Remove(ctrl);
            if (ctrl is Control)
            {
                foreach (Control c in ((Control)ctrl).Controls)
                {
                    RemoveObjFromControllers(c);
                }
            }
        }

        //更新ctrl对应的控件的状态
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void UpdateCtrlDicAndParseController(Object ctrl)
        {
            // Objects that are not Controls are ignored.
            if (ctrl is Control)
            {
                GetCtrlDicAndParseController((Control)ctrl);
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hashtable GetCtrlDic(Object ctrl)
        {
            Hashtable ctrlDic;
            // A null ctrl returns null without touching the shared collection.
            return ctrl != null && UCsExCollection.GetInstance().ucCollection.TryGetValue(ctrl, out ctrlDic) ? ctrlDic : null;
        }

        #endregion


        //消息正文处理函数
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void MsgHandlerBody(CMsg msg)
        {
            // Virtual hook, so a derived binder can override it to handle the body of each CMsg.
            // The base refreshes the bound tables of the control a MemChanged message names.
            MemChangedMsg mMsg = msg as MemChangedMsg;
            // Other message types, and MemChanged messages without a table, are ignored.
            if (mMsg != null && mMsg.ctrlDic != null)
            {
                UpdateCtrlDicAtom(mMsg.ctrlDic);
            }
        }


        //定义一个虚函数用于增加该控件对象的控制中心对应的hashtable的项目
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void AddCtrlDic2Con(Object ctrl, Hashtable ctrlDic)
        {
            // 控件表登记到共用集合，控件绑定到表中$(con|..)所列的控制器
            UCsExCollection.GetInstance().ucCollection[ctrl] = ctrlDic;
            // Ids that ConMan does not resolve give null and are skipped; the indexer above
            // replaces any table already stored for ctrl.
            foreach (string id in UICntEleParser.ControllerIds(ctrlDic))
            {
                ControllerBase c = ConMan[id];
                if (c != null)
                {
                    ConMan.Bind(ctrl, c);
                }
            }
        }
    }


}
