/*
 * Carries change notes between controls and resolves slash-separated paths into members of
 * objects. ThreadSafeNote copies the context table when it is built and again on every read, so a
 * receiver never holds the live table. FromCtrlDic reads the MemAddress in a control table, takes
 * its current value as text and collects every control in UCsExCollection bound to that same
 * address. CMemberResolve walks a path through properties, fields or Hashtable keys, falling back
 * to a bound control's control table, and keeps the final owner and name for later reads and
 * writes. SyncTextValue wraps such a note in a MemChangedMsg and broadcasts it through the main
 * form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.MemUIRefEx;
using VelriFen.ControllerFrame.WorkEnvironment;

namespace VelriFen.ControllerFrame
{
    /// <summary>
    /// 消息附注：发出者和它的上下文数据（取出的是副本，可跨线程使用）
    /// </summary>
    public class ThreadSafeNote
    {
        public object Sender;
        protected Hashtable ctxtData;

        public ThreadSafeNote(object sender, Hashtable ctxt)
        {
            Sender = sender;
            // A null context becomes an empty table, so CtxtData never returns null. Otherwise a
            // shallow clone is taken, so later changes to the caller's table do not reach the
            // note.
            ctxtData = ctxt == null ? new Hashtable() : (Hashtable)ctxt.Clone();
        }

        public Hashtable CtxtData()
        {
            // The note's own table is locked while it is cloned, and the caller may change the
            // returned copy freely.
            lock (ctxtData)
            {
                return (Hashtable)ctxtData.Clone();
            }
        }
    }

    /// <summary>
    /// 成员（控件所绑定的地址）变化的附注：相关的控件（绑定同一地址的），新值的文字；
    /// 上下文数据为变化所在的控件表
    /// </summary>
    public class MemberMsgNote : ThreadSafeNote
    {
        /// <summary>
        /// Filled only by FromCtrlDic, and empty when the table has no MemAddress.
        /// </summary>
        public List<object> RelatedMbrs = new List<object>();
        public string NewVal;

        public MemberMsgNote(object sender, Hashtable ctxt) : base(sender, ctxt)
        {
        }

        /// <summary>
        /// 由控件表的地址做成附注：新值为地址的值（ValueT）
        /// </summary>
        public static MemberMsgNote FromCtrlDic(Hashtable ctrlDic, object sender)
        {
            MemberMsgNote n = new MemberMsgNote(sender, ctrlDic);
            // If the table is missing, or its memAddress entry is absent or not a MemAddress, the
            // note has no NewVal and no related controls.
            MemAddress ma = ctrlDic == null ? null : ctrlDic["memAddress"] as MemAddress;
            if (ma == null)
            {
                return n;
            }
            n.NewVal = Convert.ToString(ma.ValueT.Value);
            // The loop runs over a copy of the shared collection, so the collection can change
            // while it runs without invalidating the enumerator.
            foreach (KeyValuePair<object, Hashtable> kv in new List<KeyValuePair<object, Hashtable>>(UCsExCollection.GetInstance().ucCollection))
            {
                // This is a reference comparison: only tables holding this very MemAddress object
                // count, and that includes the sender if it is bound.
                if (kv.Value["memAddress"] == ma)
                {
                    n.RelatedMbrs.Add(kv.Key);
                }
            }
            return n;
        }
    }

    /// <summary>
    /// 单控件控制器看一个消息与它的关系
    /// </summary>
    public enum EMsgHandingResault
    {
        /// <summary>与本控件无关</summary>
        IrrelevantRecivedMsg,
        /// <summary>本控件发出的变化，不用恢复控件</summary>
        NoRestoreCon,
        /// <summary>没有绑定控件</summary>
        NotConByUI,
        /// <summary>针对本控件的控制消息</summary>
        RelevantRecivedContor,
        /// <summary>本控件地址的内存变化</summary>
        RelevantRecivedMem
    }

    /// <summary>
    /// 控件表与全局公共表（GM.RefCommonDic()）中各项的名字
    /// </summary>
    public static class MemoryTable
    {
        /// <summary>正在编辑的地址文本框</summary>
        public const string cCurSwitchTextBoxCon = "CurSwitchTextBoxCon";
        /// <summary>控件所绑定的值：控件表中地址的值（CMemberResolve的路径）</summary>
        public const string cValue = "memAddress/ValueT/Value";
        public const string cNotePath = "NotePath";
        public const string cNamesPrefix = "NamesPrefix";
        public const string cBtnPanelDic = "BtnPanelDic";
    }

    /// <summary>
    /// 按路径（以/隔开的属性、字段或表的键，如MemoryTable.cValue）找到对象的一个成员，取或设它的值。
    /// 已绑定的控件，路径第一段不是控件的成员时到它的控件表里找
    /// </summary>
    public class CMemberResolve
    {
        /// <summary>
        /// Set only by Resolve, on an owner where the name was found at the time of resolving.
        /// </summary>
        protected object owner;
        protected string name;

        /// <summary>
        /// 找不到时为null
        /// </summary>
        public static CMemberResolve Resolve(object obj, string path)
        {
            // Empty segments are dropped, so "a//b/" means a then b, and a null or all-slash path
            // has no segments.
            string[] segs = (path ?? "").Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            Hashtable ctrlDic;
            if (obj == null || segs.Length == 0)
            {
                return null;
            }
            // Only the first segment decides the fallback. Example: MemoryTable.cValue on a bound
            // TextBox, which has no memAddress member, starts in the TextBox's control table.
            if (!HasMember(obj, segs[0]) && UCsExCollection.GetInstance().ucCollection.TryGetValue(obj, out ctrlDic))
            {
                obj = ctrlDic;
            }
            // Every segment except the last is walked; a missing member or a null value along the
            // way ends the walk with null.
            for (int i = 0; i < segs.Length - 1 && obj != null; i++)
            {
                obj = HasMember(obj, segs[i]) ? Get(obj, segs[i]) : null;
            }
            // The last segment must exist on the final owner but is not read, so a member whose
            // current value is null can still be resolved and written.
            if (obj == null || !HasMember(obj, segs[segs.Length - 1]))
            {
                return null;
            }
            CMemberResolve mr = new CMemberResolve();
            mr.owner = obj;
            mr.name = segs[segs.Length - 1];
            return mr;
        }

        protected static bool HasMember(object obj, string name)
        {
            // Hashtable keys always take precedence, so a Hashtable is never searched for its own
            // properties such as Count.
            if (obj is Hashtable)
            {
                return ((Hashtable)obj).ContainsKey(name);
            }
            // The name must match exactly, and only public members are found, because GetProperty
            // and GetField are called without binding flags.
            return obj.GetType().GetProperty(name) != null || obj.GetType().GetField(name) != null;
        }

        protected static object Get(object obj, string name)
        {
            if (obj is Hashtable)
            {
                return ((Hashtable)obj)[name];
            }
            PropertyInfo pi = obj.GetType().GetProperty(name);
            // Callers check HasMember first; a property wins over a field with the same name.
            return pi != null ? pi.GetValue(obj, null) : obj.GetType().GetField(name).GetValue(obj);
        }

        public object GetMemberValue()
        {
            // The value is read live on each call, so it reflects changes made after Resolve.
            return Get(owner, name);
        }

        /// <summary>
        /// 值换成成员的类型后写入；ctxt是写入所在的上下文（附注的数据），换算用不到它
        /// </summary>
        public void SetMemberValue(object value, Hashtable ctxt)
        {
            // Hashtable entries are stored as given, with no type conversion.
            if (owner is Hashtable)
            {
                ((Hashtable)owner)[name] = value;
                return;
            }
            PropertyInfo pi = owner.GetType().GetProperty(name);
            if (pi != null)
            {
                pi.SetValue(owner, GM.ConvertValue(value, pi.PropertyType), null);
                return;
            }
            FieldInfo fi = owner.GetType().GetField(name);
            fi.SetValue(owner, GM.ConvertValue(value, fi.FieldType));
        }
    }

    /// <summary>
    /// 成员值的同步
    /// </summary>
    public static class MemberResolveCon
    {
        /// <summary>
        /// 控件改了所绑定地址的值后，经主窗体（CWorkEnvRef.env.MFrm）广播内存变化消息，
        /// 附注为新值（MemberMsgNote），绑定同一地址的其它控件随之显示
        /// </summary>
        public static void SyncTextValue(object ctrl, Hashtable ctrlDic)
        {
            IMsgBroadCastor bc = CWorkEnvRef.env.MFrm as IMsgBroadCastor;
            // Nothing is sent if the main form cannot broadcast, the table is null, or the table
            // holds no MemAddress under memAddress.
            if (bc == null || ctrlDic == null || !(ctrlDic["memAddress"] is MemAddress))
            {
                return;
            }
            MemChangedMsg msg = new MemChangedMsg();
            msg.from = ctrl;
            msg.ctrlDic = ctrlDic;
            // As with bKeepSelf in MsgGenerator, the changing control goes into SingleCtrl, so its
            // own message does not refresh it.
            msg.SingleCtrl = ctrl;
            // The note is built from the same table, so its RelatedMbrs lists every control bound
            // to this address.
            msg.note = MemberMsgNote.FromCtrlDic(ctrlDic, ctrl);
            bc.BroadcastMsg(msg);
        }
    }
}
