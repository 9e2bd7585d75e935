using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;

using VelriFen.Globals;
using VelriFen.LittleDB;
using Spring.Context;

namespace VelriFen.ControllerFrame
{
    /// <summary>
    /// 描述UI单个元素的类
    /// </summary>
    public class UICntEle
    {
        /// <summary>
        /// One UI element: name and type strings, the content in cnt, and working data in tmp.
        /// </summary>
        public string name;
        public string type;
        public object cnt;
        public object tmp;

        /// <summary>
        /// Returns a new element rather than changing this one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICntEle MakeACopy()
        {
            return null;
        }

        /// <summary>
        /// Copies values from ele into this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OverWrite(UICntEle ele)
        {
        }
    }


    /// <summary>
    /// 对ControlUISent文件的描述
    /// </summary>
    public class UICntDic
    {
        // 存放 ControlUISent
        public Dictionary<string, UICntEle> UICnts;
        // Access to other items in the whole Win Form System
        // Such as datatables etc.
        protected Spring.Context.IApplicationContext cxt;
        /// <summary>
        /// Reference database consulted for UI references alongside the Spring context.
        /// </summary>
        protected DbBase uiRefs;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(string key)
        {
            return false;
        }

        /// <summary>
        /// Read-only indexer; there is no setter, so entries change only through the load and
        /// overwrite methods.
        /// </summary>
        public object this[string key]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				return null;
			}
        }
        // The IoObject of the items can be easily accessed from this Container
        public IApplicationContext Cxt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				return null;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
			}
        }

        public IConfigBase CfgObjs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				return null;
			}
        }

        public DbBase UIRefs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				return null;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
			}
        }

        /// <summary>
        /// Takes obj by ref so the caller gets the found object back through it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsObjInUIRefs(string str, ref object obj)
        {
            return false;
        }

        // bParseRef ture means the cnt needs to be parsed further. Because this func
        // can also be used to do static data file overload.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadStaticDataFromDir(string dirPath, bool bEncrypt, bool bParseRef = true)
        {
        }


        /// <summary>
        /// Same parameters as LoadStaticDataFromDir; bParseRef defaults to true here as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OverWrite(string dirPath, bool bEncrypt, bool bParseRef = true)
        {
            
        }
        // 参数 strcxt 是一个字符串链表，每一个元素都是从相应文件中获取出来的
        // 注意：不支持任何从这个文件池中的对象到DataTable的映射
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadStaticData(SimpleCfgFile sOp, bool bParseRef = true)
        {
        }

        // Parse params in this ctx
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetRefObject(string refStr)
        {
            return null;
        }

        // 判断的三种条件
        // 1：#开头的字符串
        // 2：封装后在UiRefDb中有对应项
        // 3：封装后在Cxt（ConfigManager）中有对应项
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsRef(string str)
        {
            return false;
        }

        /// <summary>
        /// Changes the given hashtable in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResolveHashtableRef(Hashtable htTmp)
        {
        }

        /// <summary>
        /// Changes the given hashtable in place for one element.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResolveObjectHashtableRef(UICntEle ele, Hashtable htTmp)
        {
        }
        // 这是处理过的upperElements.
        // 这个函数会把parameter解析为具体的reference（变量，控件等等）
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ParseUICntsDeeper()
        {
        }

        /// <summary>
        /// Handles one entry, given as a name and its content string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ParseEntry(string name, string strCnt)
        {
        }
        // 浅表复制
        // 可被override，可把不需要复制的eventItems过滤掉，
        // 根据具体情况添加其它过滤操作
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICntDic MakeACopy()
        {
            return null;
        }


        // 这个函数应该被重载以实现特定的功能过滤需求
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICntDic MakeACopyOtherThanCtrlCnt()
        {
            return null;
        }

        /// <summary>
        /// Clears the control hashtables while keeping the dictionary itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearCtrlHashtables()
        {
        }

        // Samely id item in the two dics will be merged.
        // with priority shift to dic1 (in case dic1 owns that item).
        // Merge返回一个新链表，其中的的picture view，
        // 和textbox等控件完全相同（但是对于Hashtable这样的控件，
        // 需要手动把Clone项目添加到clone新链表中。
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UICntDic Merge(UICntDic dic1, UICntDic dic2)
        {
            // Static, so neither dic1 nor dic2 is the receiver; the merged dictionary is returned.
            return null;
        }
    }
}
