using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.LittleDB.MemDB;

/*
 * 控件解析无需调用者进行lock,在Parse函数之间进行了lock
 */

//$(varname|exp|addr) : 这个语言对构造实时交互变量已经够了，原有的表达方式还包含了各种扩展
//$(varname|exp|addr1,addr2) : 这是组合量
//$(varname|exp|addr1[Green] + addrx,   addr2[Red] + addry) : 变量真实地址段
////$(varname|exp|addrRef) : 引用的地址
////$(varname|exp|a, b, addrRef1, addrRef2) : 引用的地址是多个地址量的组合，自动去建立引用关系
//$(varname|exp,addr) : 无类型变量，默认类型为Single,Unit16，参考MemUnit.bInteger
//$(varname|addr) : 变量的文本，这个就是下拉列表变量，一个地址对应于一个地址值
//$(varname|） : 纯变量，无寄存器地址对应，其变量值为外部用了UpdateVariableTable调用进来，目前为测试变量
//$(varname | 无字符串，表示为0且为自动变量类型（如x80888800的整型） | R/W 读写策略 | {SubName} 绑定的寄存器分组 | 寄存器地址（可带段）甚至是表达式 | {变量写入时检查的最小值}*{比例系数}~{变量写入时检查的最大值}|B#字节序号|显示格式)
//bug fixed: $(varname|varValue|MemoryAddress|MemoryRange|p0*sfactor)
//                                   $(varname|varValue|MemoryAddress||p0/sfactor) //memory range为空的情况
//$(generalName|exp|addrs[g|r][m]) :g绿色 r红色：  m掩码（十六进制）

namespace VelriFen.ControllerFrame
{

    /// <summary>
    /// Parses $( ... ) binding strings for controls. The regexes are built once per instance in the
    /// constructor.
    /// </summary>
    public class UICntEleParser
    {
        /// <summary>
        /// Created in the constructor, so it is non-null from construction on.
        /// </summary>
        protected CusStrResourceCulture strRes;

        protected BoolCalculator boolCalculator;
        protected Regex rExp;
        protected Regex rAddr;
        protected Regex rValue;

        public UICntEleParser()
        {
            strRes = new CusStrResourceCulture();
            boolCalculator = new BoolCalculator();

            // This sets a process-wide environment variable, so each new parser overwrites it and
            // child processes started later inherit it.
            Environment.SetEnvironmentVariable("rOneParaAddrGate", "[^a-zA-Z0-9@\\{\\}]+");

            // Shared character set for the expression, address and value parts of a binding; every
            // later pattern refers to it by the placeholder name expP.
            Environment.SetEnvironmentVariable("expP", "[0-9a-zA-Z@?\\.?\\+\\-\\*\\/\\(\\)\\:? !~&\\|]*");


            // Environment.GetEnvironmentVariable returns the stored text as is, so the
            // angle-bracket placeholders reach the Regex constructor unchanged.
            Environment.SetEnvironmentVariable("rValue", "<expP>(NA)<expP>");
            // IgnoreCase together with CultureInvariant keeps matching independent of the current
            // UI culture. Compiled adds construction cost on every new parser in exchange for
            // faster repeated Parse calls.
            rValue = new Regex(Environment.GetEnvironmentVariable("rValue"),
                   RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

            //\\s知道为空字符为止，	所以不添加\\r\\n了
            Environment.SetEnvironmentVariable("strOneLine", "\\$\\(\\s*<expP><rOneParaAddrGate>\\s*<expP><rOneParaAddrGate>\\s*<expP>\\s*\\)");
            // The outer parentheses make group 1 the whole $( ... ) span, ahead of any inner
            // groups.
            Environment.SetEnvironmentVariable("rExp", "(<strOneLine>)");
            rExp = new Regex(Environment.GetEnvironmentVariable("rExp"),
                                RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

            // The trailing group repeats, so several separated address parts such as addr1,addr2
            // fall under one match.
            Environment.SetEnvironmentVariable("strAddrs", "<expP>(<rOneParaAddrGate>)(<expP>(<rOneParaAddrGate>)?)*");
            Environment.SetEnvironmentVariable("rAddr", "(<strAddrs>)");
            rAddr = new Regex(Environment.GetEnvironmentVariable("rAddr"),
                RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
        }

        public CusStrResourceCulture StrRes
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        public BoolCalculator BoolCalculator
        {
            get
            {
                return null;
            }
            set
            {
                
            }
        }

        #region Vi Or Ena
        /// <summary>
        /// 解析出显示按钮与否value
        /// </summary>
        public bool ParseViOrEna(string viOrEna, Hashtable ctrlDic, MemsManager mems, bool bParseFailed)
        {
            return true;
        }
        ////主要用vi的表达式进行解析
        public bool ParseVi(Hashtable ctrlDic, MemsManager mems, bool bParseFailed)
        {
            return true;
        }
        ////主要用vi的表达式进行解析
        public bool ParseEna(Hashtable ctrlDic, MemsManager mems, bool bParseFailed)
        {
            return true;
        }
        #endregion

        #region Addr
        //主要用addr的表达式进行解析
        public List<MemAddress> ParseAddrs(List<object> units)
        {
            return null;
        }

        //主要用addr的表达式进行解析
        public List<MemAddress> ParseAddrs(Hashtable ctrlDic)
        {
            return null;
        }


        public List<MemAddress> ParseExAddrsDelay2LsAddrs(Hashtable ctrlDic)
        {
            return null;
        }


        public List<MemAddress> AddrsObjLs2Addrs(List<object> addrsObjLs)
        {
            return null;
        }

        //根据不同的包权限异空所需要访问的寄存器
        public List<MemAddress> ParseExAddrsDependingPermission(Hashtable ctrlDic, MemsManager mems, bool bParseFailed)
        {
            return null;
        }

        #endregion

        #region 数据处理的实现
        //$(varname|exp|addr)
        public string ParseAddrCntStringByValues(string strCntAddr, params object[] values)
        {
            return null;
        }

        public string ParseAddrCntString(string strCntAddr, List<MemAddress> memAddrs, MemsManager mems)
        {
            return null;
        }

        //$(varname|exp|refaddr)
        public string ParseRefAddrCntString(string strCntRefAddr, List<object> addrUnits, MemsManager mems)
        {
            //外部作用户交互的地址
            return null;
        }
   

        //$(varname|varValue|MemoryAddress|MemoryRange|p0*sfactor)
        //$(varname|varValue|MemoryAddress||p0/sfactor) //memory range为空的情况
        public string ParseExpCntString(string strCntExp, List<string> expStrs, List<MemAddress> memAddrs, MemsManager mems)
        {
            return null;
        }

        //$(varname|varValue|p0*sfactor)  //量已经提前知道
        public string ParseValueCntString(string strCntValue, object[] values)
        {
            return null;
        }

        public bool ComputeExp(string expStr, Hashtable ctrlDic, MemsManager mems, ref double expValue)
        {
            return true;
        }


        public bool ComputeExp(string expStr, List<MemAddress> memAddrs, MemsManager mems, ref double expValue)
        {
            return true;
        }


        public List<double> ComputeExpByValues(Hashtable ctrlDic, params object[] values)
        {
            return null;
        }

        public bool ComputeExpByValues(string expStr, ref double expValue, params object[] values)
        {
            return true;
        }

        #region 正则表达式的匹配组不会按先后次序排序，这里处理一下

        /// <summary>
        /// Regex match groups do not come back in source order, so index lookups go through these
        /// helpers.
        /// </summary>
        protected bool GetExpOrAddrOrRefAddrIndex(string s, ref int idx)
        {
            return true;
        }

        protected bool GetValueIndex(string s, ref int idx)
        {
            return true;
        }

        protected List<Match> GetMatchs(string s, Regex r)
        {
            return null;
        }
        #endregion


        #endregion

        #region $(viewf|c|a|b|$(if|c|d))
        //$(varname|fmt|fmtCase1|fmtCase2|..|fmtCase N)
        //见beelog.unitext
        public string ParseViewFmt(string viewFmt, Hashtable ctrlDic, MemsManager mems)
        {
            return null;
        }
        public string ParseViewFmt(Hashtable ctrlDic, MemsManager mems)
        {
            return null;
        }
        //$(if|cond|valid_fmt|$(valid_if2|..|ExpLs_Of_if2)...|else_fmt|$(if|else_if, else_fmt, else_if_else...|ExpLs_Of_else_if_else)|$(null|null_fmt))//else_if可以嵌出else_if
        public string ParseIfFmt(List<string> lsTmp, Hashtable ctrlDic, MemsManager mems)
        {
            return null;
        }
        public string ParseIfFmt(Hashtable ctrlDic, MemsManager mems)
        {
            return null;
        }
        public object ParseFirstCfgRefObj(Hashtable ctrlDic)
        {
            return null;
        }

        ////给ctrlDic里加入是否已经提前执行过，目的是可以取第一次出现的值
        public string ParseCurViewFmt(Hashtable ctrlDic, MemsManager mems, string noDefault = "")
        {
            return null;
        }


        public List<string> ParseViewFmts(List<string> viewFmts, Hashtable ctrlDic, MemsManager mems)
        {
            return null;
        }
        public List<string> ParseViewFmts(Hashtable ctrlDic, MemsManager mems)
        {
            return null;
        }
        #endregion

        public List<ulong> GetAddrsValue(List<MemAddress> addrs, MemsManager mems)
        {
            return null;
        }
        public List<ulong> GetAddrsValue(Hashtable ctrlDic, MemsManager mems)
        {
            return null;
        }
        public List<double> GetExpsValue(Hashtable ctrlDic, MemsManager mems, params object[] values)
        {
            return null;
        }
        public List<double> GetExpsValue(Hashtable ctrlDic, MemsManager mems)
        {
            return null;
        }

        public List<double> ComputeSaveValues(Hashtable ctrlDic, MemsManager mems, params object[] values)
        {
            return null;
        }

        public void SaveValues(Hashtable ctrlDic, MemsManager mems, params object[] values)
        {
            
        }
        //$(varname|exp|addrsave)
        //$(varname|exp|addrsave1,addrsave2) : 这是组合量
        public List<MemAddress> ParseSaveAddrs(Hashtable ctrlDic, MemsManager mems)
        {
            return null;
        }


        public Dictionary<MemAddress, double> GetSaveValues(Hashtable ctrlDic, MemsManager mems, params object[] values)
        {
            return null;
        }

        public bool addrsInMemRanges(Hashtable ctrlDic, List<MemRange> ranges)
        {
            return true;
        }
        public bool addrsInMemRanges(List<MemAddress> lsA, List<MemRange> ranges)
        {
            return true;
        }
        public bool MemChanges(Hashtable ctrlDic, MemsManager mems, string oldValueKey = "MemOldValues")
        {
            return true;
        }
        public bool MemChanges(List<MemAddress> addrs, List<ulong> oldVs, MemsManager mems)
        {
            return true;
        }

        public bool memInMemRanges(string memName, List<MemRange> ranges)
        {
            return true;
        }
        public bool addrInMemRanges(string memName, int addr, List<MemRange> ranges)
        {
            return true;
        }

        public List<MemRange> ConsMmRange(string mmName, int addrStart, int addrEnd)
        {
            return null;
        }

        public List<MemRange> ConsMmRangeFromMemAddr(List<MemAddress> addrs)
        {
            return null;
        }

        public List<MemRange> ConsMmRangeFromCtrlDic(Hashtable ctrlDic)
        {
            return null;
        }

         public List<MemAddress> CopyLsAddrs(List<MemAddress> addrs)
         {
            return null;
         }

         #region 一些特殊的交互关系

         //暂时处理JustRead 和 JustWrite,且Read和Write正好是反关系
         public string GetInteractSub(Hashtable ctrlDic)
         {
             return null;
         }
         public bool JustRead(Hashtable ctrlDic)
         {
             return true;
         }

         public bool JustWrite(Hashtable ctrlDic)
         {
             return true;
         }
         #endregion


         public List<string> ParseBitInAddrs2Strs(List<MemAddress> addrs, List<string> strs, MemsManager Mems, bool bBitLow2High = true)
         {
             return null;
         }
         #region 计算绝对地址点

         public MemAddress Offset2AbsoluteAddr(MemAddress baseAddr, int offsetIndex, List<ulong> fieldLens)
         {
             return null;
         }

         public MemAddress AddrCompute(Hashtable addrDicInfo, MemsManager Mems)
         {
             return null;
         }

         public bool TryParseFunCode(Hashtable ctrlDic, ref byte funCode)
         {
             return true;
         }

         public List<ushort> TryParseFunCodes(Hashtable ctrlDic)
         {
             return null;
         }

         #endregion

         #region 颜色解析
         //clrKey : rClr
         public Color ParseColor(string clrKey, Color baseClr, Hashtable ctrlDic, MemsManager Mems)
         {
             return new Color();
         }

         public string ParseIfStr(string keyName, Hashtable ctrlDic, MemsManager mems)
         {
             return null;
         }
        #endregion
    }
}
