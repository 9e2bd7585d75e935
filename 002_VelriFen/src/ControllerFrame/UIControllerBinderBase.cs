using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using VelriFen.WorkFlow;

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
            // ConMan is virtual, so a derived binder may back it with something other than the
            // conMan field. Code here should go through the property.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { return; }
        }


        //UI的属性和控制器的MEM关联列表
        protected UICntDic uiDic;

        //属性：UI的属性和控制器的MEM关联列表
        public virtual UICntDic UIDic
        {
            // UIDic is virtual like ConMan, so read and write it through the property rather than
            // the uiDic field.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { return; }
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
            return;
        }

        //遍历更新模块列表和UIMAP表
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void GetCtrlDicAndParseController(Control ctrl)
        {
            return;

        }

        /// <summary>
        /// Private, with the EventHandler signature, so it runs only if this class attaches it to
        /// an event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void panelCtrl_Click(object sender, EventArgs e)
        {


        }

        //更新当前更新的控件的在UIDic的信息

        //使用Ctrl-->UICFG的那个hashtable
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void UpdateCtrlDicAtom(Hashtable ctrlDic)
        {
            return;
        }



        //将该对象加入到uiDic中国
        //此函数会修改ControllerManager对象
        //返回插入该对象的对应的hashtable
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual Hashtable UpdateCtrlDicAtom(Object ctrl, Boolean bRemoveFromCons = false)
        {

            // This overload takes the control itself. bRemoveFromCons defaults to false, so a
            // plain call does not ask for removal from the controllers.
            return null;
        }

        //更新当前控件对应的表
        //传入最顶级的控件
        //此函数会修改UIMapDic的uiCtrlDic中的对象，使得uiCtrlDic更新为最新的和ControllerFrame中的对象关联
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void UpdateCtrlDic(Object ctrl)
        {
            return;
        }


        //将控制器的对象的从集合里面清除
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RemoveObjFromControllers(Object ctrl, Hashtable ctrlDic = null)
        {
            // ctrlDic is optional and null when the caller passes no table for the control.
            return;
        }

        //更新ctrl对应的控件的状态
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void UpdateCtrlDicAndParseController(Object ctrl)
        {
            return;
        }


        /// <summary>
        /// Not virtual, unlike the other binder members, so derived binders cannot change how a
        /// control's table is looked up.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hashtable GetCtrlDic(Object ctrl)
        {
            return null;
        }

        #endregion


        //消息正文处理函数
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void MsgHandlerBody(CMsg msg)
        {
            // Virtual hook, so a derived binder can override it to handle the body of each CMsg.
            return;
        }


        //定义一个虚函数用于增加该控件对象的控制中心对应的hashtable的项目
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void AddCtrlDic2Con(Object ctrl, Hashtable ctrlDic)
        {
            return;
        }
    }


}
