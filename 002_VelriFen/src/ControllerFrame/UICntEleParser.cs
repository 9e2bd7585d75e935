/*
 * Turns the $(..) binding text stored in a control's Hashtable into memory addresses, computed
 * values, display formats, colours, Modbus function codes and register writes, and keeps a
 * registry of UI elements for controllers. Pieces, Fields and SplitTop cut the text, and FieldOf
 * names each field by how many fields there are. AddrObj2Addr turns address items into MemAddress
 * objects and records their [colour] and [mask] tags in addrTags. GetAddrsValue reads those
 * addresses from MemsManager and applies the masks. The values become p0, p1.., which go into
 * CybenoExpressionCalculator through Vars2Exp, or into BoolCalculator through Cond. State is kept
 * in each control's Hashtable: the parsed address list under LsAddrs, the last good format under
 * CurViewFmt, and the previous values under MemOldValues.
 */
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

    public class UICntEleParser
    {
        protected CusStrResourceCulture strRes;

        /// <summary>
        /// Evaluates every condition for Cond; replacing it through the BoolCalculator property
        /// changes how the vi, ena, if and colour tests are decided.
        /// </summary>
        protected BoolCalculator boolCalculator;
        protected Regex rExp;
        protected Regex rAddr;
        /// <summary>
        /// Matches a run of expression characters that contains NA (case ignored);
        /// ComputeExpByValues treats such a match as "no value".
        /// </summary>
        protected Regex rValue;

        public UICntEleParser()
        {
            strRes = new CusStrResourceCulture();
            boolCalculator = new BoolCalculator();

            // The templates live in the process environment, so every parser instance shares them
            // and rewrites the same values on construction; ExpandTemplate reads them back. This
            // one is a run of characters that are not letters, digits, @ or braces, i.e. the
            // separators between fields.
            Environment.SetEnvironmentVariable("rOneParaAddrGate", "[^a-zA-Z0-9@\\{\\}]+");

            // expP is any run, possibly empty, of expression characters: letters, digits, @, ?,
            // dot, + - * /, parentheses, colon, space, !, ~, & and |.
            Environment.SetEnvironmentVariable("expP", "[0-9a-zA-Z@?\\.?\\+\\-\\*\\/\\(\\)\\:? !~&\\|]*");


            // The angle-bracket placeholders name other variables; ExpandTemplate fills them in
            // before the Regex constructor sees the pattern.
            Environment.SetEnvironmentVariable("rValue", "<expP>(NA)<expP>");
            rValue = new Regex(ExpandTemplate("rValue"),
                   RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

            //\\s知道为空字符为止，	所以不添加\\r\\n了
            Environment.SetEnvironmentVariable("strOneLine", "\\$\\(\\s*<expP><rOneParaAddrGate>\\s*<expP><rOneParaAddrGate>\\s*<expP>\\s*\\)");
            Environment.SetEnvironmentVariable("rExp", "(<strOneLine>)");
            // After expansion: "$(", an expression, a separator run, an expression, a separator
            // run, an expression, ")", all in one capturing group.
            rExp = new Regex(ExpandTemplate("rExp"),
                                RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

            // strAddrs is an expression, one separator run, then any number of further expressions
            // each with an optional separator, as in a list like a,b,c.
            Environment.SetEnvironmentVariable("strAddrs", "<expP>(<rOneParaAddrGate>)(<expP>(<rOneParaAddrGate>)?)*");
            Environment.SetEnvironmentVariable("rAddr", "(<strAddrs>)");
            rAddr = new Regex(ExpandTemplate("rAddr"),
                RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// 模板里的&lt;名字&gt;换成同名环境变量的内容（可嵌套）
        /// </summary>
        protected static string ExpandTemplate(string name)
        {
            // Each <name> that has an environment variable is replaced by that variable's own
            // expansion, recursively, so rExp → strOneLine → expP; a name without a variable stays
            // as the literal text m.Value.
            return Regex.Replace(Environment.GetEnvironmentVariable(name), "<(\\w+)>",
                m => Environment.GetEnvironmentVariable(m.Groups[1].Value) == null ? m.Value : ExpandTemplate(m.Groups[1].Value));
        }

        public CusStrResourceCulture StrRes
        {
            get
            {
                return strRes;
            }
            set
            {
                strRes = value;
            }
        }

        public BoolCalculator BoolCalculator
        {
            get
            {
                return boolCalculator;
            }
            set
            {
                boolCalculator = value;
            }
        }

        #region Vi Or Ena
        /// <summary>
        /// 解析出显示按钮与否value
        /// </summary>
        public bool ParseViOrEna(string viOrEna, Hashtable ctrlDic, MemsManager mems, bool bParseFailed)
        {
            // $(vi|条件|地址)：条件里的p0,p1..是各地址的值；没有地址段时用主绑定的地址
            string piece = ctrlDic[viOrEna] as string;
            // A missing key, or a value that is not a string, gives the caller's default.
            if (piece == null)
            {
                return bParseFailed;
            }
            // Any failure inside (a bad piece, an unresolvable address, unreadable memory, a
            // condition error) also gives bParseFailed, so the caller decides how a broken binding
            // shows.
            try
            {
                List<string> f = Fields(piece);
                // With three or more fields the third is the condition's own address list;
                // otherwise the main binding's addresses are parsed afresh. E.g.
                // $(vi|p0>=3|HOLDTREGR100:R) reads that register and is true when its value is at
                // least 3.
                List<MemAddress> addrs = f.Count > 2 ? AddrsObjLs2Addrs(AddrItems(f[2])) : ParseAddrs(ctrlDic);
                return Cond(f[1], GetAddrsValue(addrs, mems));
            }
            catch (Exception)
            {
                return bParseFailed;
            }
        }
        ////主要用vi的表达式进行解析
        public bool ParseVi(Hashtable ctrlDic, MemsManager mems, bool bParseFailed)
        {
            return ParseViOrEna("vi", ctrlDic, mems, bParseFailed);
        }
        ////主要用vi的表达式进行解析
        public bool ParseEna(Hashtable ctrlDic, MemsManager mems, bool bParseFailed)
        {
            return ParseViOrEna("ena", ctrlDic, mems, bParseFailed);
        }
        #endregion

        #region Addr
        //主要用addr的表达式进行解析
        public List<MemAddress> ParseAddrs(List<object> units)
        {
            return AddrsObjLs2Addrs(units);
        }

        //主要用addr的表达式进行解析
        public List<MemAddress> ParseAddrs(Hashtable ctrlDic)
        {
            // The address field is picked by the main binding's field count; it is "" when there
            // is no mainExp or no such field.
            string addrs = FieldOf(MainFields(ctrlDic), "addr");
            if (addrs.Length > 0)
            {
                return AddrsObjLs2Addrs(AddrItems(addrs));
            }
            List<MemAddress> ls = new List<MemAddress>();
            // Fallback to the single MemAddress stored under memAddress; with neither, the list is
            // empty, not null.
            if (ctrlDic["memAddress"] is MemAddress)
            {
                ls.Add((MemAddress)ctrlDic["memAddress"]);
            }
            return ls;
        }


        public List<MemAddress> ParseExAddrsDelay2LsAddrs(Hashtable ctrlDic)
        {
            // 第一次解析后存入控件表，之后直接取
            List<MemAddress> ls = ctrlDic["LsAddrs"] as List<MemAddress>;
            // Cached under LsAddrs on the first call, so later edits of mainExp are not seen until
            // that key is removed. Callers share one list instance, and its MemAddress objects
            // keep their addrTags masks and colours.
            if (ls == null)
            {
                ls = ParseAddrs(ctrlDic);
                ctrlDic["LsAddrs"] = ls;
            }
            return ls;
        }


        public List<MemAddress> AddrsObjLs2Addrs(List<object> addrsObjLs)
        {
            // 地址对象：MemAddress，地址文字（HOLDTREGR100:R，可带[g|r][m]与+偏移），{单元同义符}，#引用，IToMemAddr
            List<MemAddress> ls = new List<MemAddress>();
            // Order is kept; the first item that can't be resolved (null included) throws
            // FormatException and no partial list is returned.
            foreach (object o in addrsObjLs)
            {
                MemAddress a = AddrObj2Addr(o);
                if (a == null)
                {
                    throw new FormatException("地址无法解析：" + o);
                }
                ls.Add(a);
            }
            return ls;
        }

        //根据不同的包权限异空所需要访问的寄存器
        public List<MemAddress> ParseExAddrsDependingPermission(Hashtable ctrlDic, MemsManager mems, bool bParseFailed)
        {
            // 只写的控件访问要写的地址，其余访问能读的地址；解析失败时bParseFailed为true给出全部地址
            List<MemAddress> ls = new List<MemAddress>();
            try
            {
                // Write-only controls skip the read check entirely.
                if (JustWrite(ctrlDic))
                {
                    return ParseSaveAddrs(ctrlDic, mems);
                }
                foreach (MemAddress a in ParseExAddrsDelay2LsAddrs(ctrlDic))
                {
                    // A Range of 0 is checked as one unit; addresses the memory reports as
                    // unreadable are dropped silently.
                    if (mems.CanRead(a.MemName, a.Addr, Math.Max(1, (int)a.Range)))
                    {
                        ls.Add(a);
                    }
                }
            }
            catch (Exception)
            {
                // After an exception the list keeps whatever was added before it; bParseFailed
                // true also appends the stored memAddress, if there is one.
                if (bParseFailed && ctrlDic["memAddress"] is MemAddress)
                {
                    ls.Add((MemAddress)ctrlDic["memAddress"]);
                }
            }
            return ls;
        }

        #endregion

        #region 数据处理的实现
        //$(varname|exp|addr)
        public string ParseAddrCntStringByValues(string strCntAddr, params object[] values)
        {
            // The given values are used directly as p0, p1..; each $(..) is replaced by its
            // computed, formatted text.
            return ParseCntByValues(strCntAddr, values);
        }

        public string ParseAddrCntString(string strCntAddr, List<MemAddress> memAddrs, MemsManager mems)
        {
            // With no override expressions, each piece uses its own exp field.
            return ParseExpCntString(strCntAddr, null, memAddrs, mems);
        }

        //$(varname|exp|refaddr)
        public string ParseRefAddrCntString(string strCntRefAddr, List<object> addrUnits, MemsManager mems)
        {
            //外部作用户交互的地址
            return ParseAddrCntString(strCntRefAddr, AddrsObjLs2Addrs(addrUnits), mems);
        }
   

        //$(varname|varValue|MemoryAddress|MemoryRange|p0*sfactor)
        //$(varname|varValue|MemoryAddress||p0/sfactor) //memory range为空的情况
        public string ParseExpCntString(string strCntExp, List<string> expStrs, List<MemAddress> memAddrs, MemsManager mems)
        {
            // 文字中每段$(..)换成它的值：表达式取expStrs中同序号的一个（没有时用段里的），
            // 值取memAddrs（没有时取段里的地址）
            List<string> pieces = Pieces(strCntExp);
            for (int i = 0; i < pieces.Count; i++)
            {
                List<string> f = Fields(pieces[i]);
                string addrs = FieldOf(f, "addr");
                // A non-empty memAddrs wins over a piece's own addr field. If both are missing, ls
                // may be null, which gives no values, so any pN fails and the piece shows NA.
                List<MemAddress> ls = (memAddrs != null && memAddrs.Count > 0) || addrs.Length == 0 ? memAddrs : AddrsObjLs2Addrs(AddrItems(addrs));
                // An unreadable address throws out of the method instead of giving NA.
                List<ulong> vs = ls == null ? new List<ulong>() : GetAddrsValue(ls, mems);
                // expStrs[i] pairs with pieces by order; ReplaceFirst hits the earliest occurrence
                // still left, so identical pieces are filled one by one from left to right.
                strCntExp = ReplaceFirst(strCntExp, pieces[i], PieceText(f, expStrs != null && i < expStrs.Count ? expStrs[i] : null, vs.ConvertAll(v => (object)v).ToArray()));
            }
            return strCntExp;
        }

        //$(varname|varValue|p0*sfactor)  //量已经提前知道
        public string ParseValueCntString(string strCntValue, object[] values)
        {
            return ParseCntByValues(strCntValue, values);
        }

        public bool ComputeExp(string expStr, Hashtable ctrlDic, MemsManager mems, ref double expValue)
        {
            // Addresses come from the LsAddrs cache.
            return ComputeExp(expStr, ParseExAddrsDelay2LsAddrs(ctrlDic), mems, ref expValue);
        }


        public bool ComputeExp(string expStr, List<MemAddress> memAddrs, MemsManager mems, ref double expValue)
        {
            // Register values become p0, p1.. in address order; an unreadable address throws
            // instead of returning false.
            return ComputeExpByValues(expStr, ref expValue, GetAddrsValue(memAddrs, mems).ConvertAll(v => (object)v).ToArray());
        }


        public List<double> ComputeExpByValues(Hashtable ctrlDic, params object[] values)
        {
            // 主绑定的值段可有多个表达式（逗号隔开），各算一个值；NA为无值
            List<double> ls = new List<double>();
            string exp = FieldOf(MainFields(ctrlDic), "exp");
            // E.g. exp "p0*0.1,p1" with values 25 and 7 gives [2.5, 7], and an empty exp means
            // "p0". A sub-expression that fails is skipped, so the list can be shorter than the
            // expressions and later results shift position.
            foreach (string e in SplitTop(exp.Length == 0 ? "p0" : exp, ','))
            {
                double v = 0;
                if (ComputeExpByValues(e, ref v, values))
                {
                    ls.Add(v);
                }
            }
            return ls;
        }

        public bool ComputeExpByValues(string expStr, ref double expValue, params object[] values)
        {
            // p0,p1..是values的各项；值段为NA（rValue）或算不出时为false
            int idx = 0;
            if (expStr == null || GetValueIndex(expStr, ref idx))
            {
                return false;
            }
            try
            {
                // The pN are substituted first as invariant-culture numbers; a pN past the end of
                // values throws in Vars2Exp and becomes false, and expValue is then left
                // unchanged.
                expValue = CybenoExpressionCalculator.Calculate(Vars2Exp(expStr, values));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #region 正则表达式的匹配组不会按先后次序排序，这里处理一下

        protected bool GetExpOrAddrOrRefAddrIndex(string s, ref int idx)
        {
            // Start of the earliest non-empty rExp match; idx is untouched when there is none.
            List<Match> ms = GetMatchs(s, rExp);
            if (ms.Count == 0)
            {
                return false;
            }
            idx = ms[0].Index;
            return true;
        }

        protected bool GetValueIndex(string s, ref int idx)
        {
            List<Match> ms = GetMatchs(s, rValue);
            if (ms.Count == 0)
            {
                return false;
            }
            // Position of the NA group itself, not of the whole match.
            idx = ms[0].Groups[1].Index;
            return true;
        }

        protected List<Match> GetMatchs(string s, Regex r)
        {
            List<Match> ls = new List<Match>();
            foreach (Match m in r.Matches(s))
            {
                // Zero-length matches are ignored and the rest are sorted by start position.
                if (m.Length > 0)
                {
                    ls.Add(m);
                }
            }
            ls.Sort((a, b) => a.Index.CompareTo(b.Index));
            return ls;
        }
        #endregion


        #endregion

        #region $(viewf|c|a|b|$(if|c|d))
        //$(varname|fmt|fmtCase1|fmtCase2|..|fmtCase N)
        //见beelog.unitext
        public string ParseViewFmt(string viewFmt, Hashtable ctrlDic, MemsManager mems)
        {
            // $(viewf|fmt)直接给出格式；$(viewf|选择式|fmt0|fmt1|..)按选择式的值取第几个格式，
            // 超出时取最后一个；格式本身可以是$(if|..)
            if (viewFmt == null || !viewFmt.StartsWith("$("))
            {
                // Text that does not start with $( is a literal format and ends the recursion;
                // null passes through as null.
                return viewFmt;
            }
            List<string> f = Fields(viewFmt);
            if (f[0] == "if")
            {
                return ParseIfFmt(f, ctrlDic, mems);
            }
            if (f.Count < 3)
            {
                // With one or two fields the second is the format, parsed again so it may itself
                // be a $(..); a piece with one field gives "".
                return ParseViewFmt(f.Count > 1 ? f[1] : "", ctrlDic, mems);
            }
            double sel = 0;
            // The selector uses the control's cached addresses; on failure null tells
            // ParseCurViewFmt to keep the previous format.
            if (!ComputeExp(f[1], ctrlDic, mems, ref sel))
            {
                return null;
            }
            // The index is truncated and clamped to the available formats. E.g.
            // $(viewf|p0|F0|F1|F2) with p0=5: min(5, 5-3=2) = 2 → f[4] "F2"; p0=-1 → "F0".
            int i = Math.Max(0, Math.Min((int)sel, f.Count - 3));
            return ParseViewFmt(f[2 + i], ctrlDic, mems);
        }
        public string ParseViewFmt(Hashtable ctrlDic, MemsManager mems)
        {
            string viewFmt = ctrlDic["viewf"] as string;
            // A viewf entry wins; otherwise the main binding's fmt field is used, which FieldOf
            // gives only for a mainExp with eight or more fields.
            return ParseViewFmt(viewFmt ?? FieldOf(MainFields(ctrlDic), "fmt"), ctrlDic, mems);
        }
        //$(if|cond|valid_fmt|$(valid_if2|..|ExpLs_Of_if2)...|else_fmt|$(if|else_if, else_fmt, else_if_else...|ExpLs_Of_else_if_else)|$(null|null_fmt))//else_if可以嵌出else_if
        public string ParseIfFmt(List<string> lsTmp, Hashtable ctrlDic, MemsManager mems)
        {
            // lsTmp：if,条件1,格式1[,条件2,格式2..][,否则格式]；条件里的p0..是控件地址的值
            List<object> vs = GetAddrsValue(ParseExAddrsDelay2LsAddrs(ctrlDic), mems).ConvertAll(v => (object)v);
            // The values are read once and shared by every condition in the chain; a failed read
            // throws.
            int i = 1;
            // Condition/format pairs start at index 1. For [if, p0>0, A, p0<0, B, Z] it tests
            // indexes 1 and 3, stops with i=5, and Z is the else. For [if, c, A] with c false, i
            // ends at 3 and null is returned.
            for (; i + 1 < lsTmp.Count; i += 2)
            {
                if (Cond(lsTmp[i], vs))
                {
                    return ParseViewFmt(lsTmp[i + 1], ctrlDic, mems);
                }
            }
            return i < lsTmp.Count ? ParseViewFmt(lsTmp[i], ctrlDic, mems) : null;
        }
        public string ParseIfFmt(Hashtable ctrlDic, MemsManager mems)
        {
            string piece = ctrlDic["if"] as string;
            // Key "if"; a missing or non-string value gives null.
            return piece == null ? null : ParseIfFmt(Fields(piece), ctrlDic, mems);
        }
        public object ParseFirstCfgRefObj(Hashtable ctrlDic)
        {
            // 主绑定地址段里第一个{单元同义符}所指的寄存器定义单元
            foreach (object o in AddrItems(FieldOf(MainFields(ctrlDic), "addr")))
            {
                string s = o as string;
                // Only the first {..} item counts; it gives the unit whose sign equals the braced
                // text, or null. Plain addresses are passed over.
                if (s != null && s.StartsWith("{"))
                {
                    return MemAndCfgFileInteract.GetUnitFrmUIRef(s.Trim('{', '}'));
                }
            }
            return null;
        }

        ////给ctrlDic里加入是否已经提前执行过，目的是可以取第一次出现的值
        public string ParseCurViewFmt(Hashtable ctrlDic, MemsManager mems, string noDefault = "")
        {
            // 算不出格式时沿用上一次的格式，从未算出过时为noDefault
            string fmt = null;
            try
            {
                fmt = ParseViewFmt(ctrlDic, mems);
            }
            catch (Exception)
            {
            }
            // A null format (nothing found, selector failed, or an exception) falls back to the
            // last good one under CurViewFmt, or to noDefault if there never was one.
            if (fmt == null)
            {
                return ctrlDic.ContainsKey("CurViewFmt") ? (string)ctrlDic["CurViewFmt"] : noDefault;
            }
            ctrlDic["CurViewFmt"] = fmt;
            return fmt;
        }


        public List<string> ParseViewFmts(List<string> viewFmts, Hashtable ctrlDic, MemsManager mems)
        {
            // Each format is resolved on its own; failures stay null in the list.
            return viewFmts.ConvertAll(f => ParseViewFmt(f, ctrlDic, mems));
        }
        public List<string> ParseViewFmts(Hashtable ctrlDic, MemsManager mems)
        {
            // 控件表里以viewf开头的各段，按键名排序
            List<string> keys = new List<string>();
            foreach (object k in ctrlDic.Keys)
            {
                if (k is string && ((string)k).StartsWith("viewf") && ctrlDic[k] is string)
                {
                    keys.Add((string)k);
                }
            }
            // Ordinal order puts viewf, viewf1, viewf10, viewf2 in that sequence, so two-digit
            // suffixes sort before 2.
            keys.Sort(StringComparer.Ordinal);
            return ParseViewFmts(keys.ConvertAll(k => (string)ctrlDic[k]), ctrlDic, mems);
        }
        #endregion

        public List<ulong> GetAddrsValue(List<MemAddress> addrs, MemsManager mems)
        {
            // 从内存读出各地址的值（单元或位段），读不到的地址抛出异常；地址带掩码时取掩码内的位
            List<ulong> ls = new List<ulong>();
            foreach (MemAddress a in addrs)
            {
                // One unreadable address fails the whole call with InvalidOperationException.
                if (!mems.GetAlignmentOrBitLenValue(a))
                {
                    throw new InvalidOperationException("地址不可读：" + a);
                }
                // E.g. a [0x0F] tag on value 0x1234 gives 0x4; without a mask all bits are kept. A
                // mask is found only for the exact MemAddress instance AddrObj2Addr tagged.
                ls.Add(a.addrValue.u64 & MaskOf(a));
            }
            return ls;
        }
        public List<ulong> GetAddrsValue(Hashtable ctrlDic, MemsManager mems)
        {
            return GetAddrsValue(ParseExAddrsDelay2LsAddrs(ctrlDic), mems);
        }
        public List<double> GetExpsValue(Hashtable ctrlDic, MemsManager mems, params object[] values)
        {
            return ComputeExpByValues(ctrlDic, values);
        }
        public List<double> GetExpsValue(Hashtable ctrlDic, MemsManager mems)
        {
            // B#n：取值的第n个字节（0为最低字节）
            List<ulong> vs = GetAddrsValue(ctrlDic, mems);
            string b = FieldOf(MainFields(ctrlDic), "byte");
            // The byte field exists only in a mainExp of seven or more fields.
            if (b.StartsWith("B#"))
            {
                // E.g. B#1 on 0x1234 gives (0x1234>>8)&0xFF = 0x12, and B#0 gives 0x34; a
                // non-numeric suffix throws FormatException.
                int n = Convert.ToInt32(b.Substring(2));
                vs = vs.ConvertAll(v => (v >> (8 * n)) & 0xFF);
            }
            return ComputeExpByValues(ctrlDic, vs.ConvertAll(v => (object)v).ToArray());
        }

        public List<double> ComputeSaveValues(Hashtable ctrlDic, MemsManager mems, params object[] values)
        {
            // 用户值按 min*factor~max 检查范围，再除以比例系数得寄存器值；超出范围抛出异常
            List<double> ls = new List<double>();
            double min, factor, max;
            // bRange is false when the range field is missing or malformed; then there are no
            // limits and the factor is 1.
            bool bRange = ParseRange(FieldOf(MainFields(ctrlDic), "range"), out min, out factor, out max);
            foreach (object o in values)
            {
                double v = Convert.ToDouble(o, System.Globalization.CultureInfo.InvariantCulture);
                // The user value itself, before scaling, is checked. With range 0*0.1~100, 50
                // passes and is stored as 500, while 150 throws ArgumentOutOfRangeException.
                if (bRange && (v < min || v > max))
                {
                    throw new ArgumentOutOfRangeException((string)ctrlDic["instanceName"], v, string.Format("{0}~{1}", min, max));
                }
                // Rounding to 6 decimals removes binary noise: 0.3/0.1 is 2.9999999999999996 and
                // becomes 3.
                ls.Add(Math.Round(v / factor, 6));
            }
            return ls;
        }

        public void SaveValues(Hashtable ctrlDic, MemsManager mems, params object[] values)
        {
            // 只读的控件或地址不能写
            if (JustRead(ctrlDic))
            {
                throw new InvalidOperationException("只读：" + ctrlDic["instanceName"]);
            }
            foreach (KeyValuePair<MemAddress, double> kv in GetSaveValues(ctrlDic, mems, values))
            {
                // Writability is checked per address just before its write, so earlier addresses
                // may already be written when a later one throws.
                if (!mems.CanWrite(kv.Key.MemName, kv.Key.Addr))
                {
                    throw new InvalidOperationException("地址不可写：" + kv.Key);
                }
                // The cast to ulong drops any fraction.
                mems.SetAlignmentOrBitLenValue(kv.Key, (ulong)kv.Value);
            }
        }
        //$(varname|exp|addrsave)
        //$(varname|exp|addrsave1,addrsave2) : 这是组合量
        public List<MemAddress> ParseSaveAddrs(Hashtable ctrlDic, MemsManager mems)
        {
            // The same cached list as for reading; there is no separate save-address field.
            return ParseExAddrsDelay2LsAddrs(ctrlDic);
        }


        public Dictionary<MemAddress, double> GetSaveValues(Hashtable ctrlDic, MemsManager mems, params object[] values)
        {
            // 第i个值写往第i个地址
            Dictionary<MemAddress, double> dic = new Dictionary<MemAddress, double>();
            List<MemAddress> addrs = ParseSaveAddrs(ctrlDic, mems);
            List<double> vs = ComputeSaveValues(ctrlDic, mems, values);
            // Pairs by position; extra values or extra addresses are ignored.
            for (int i = 0; i < addrs.Count && i < vs.Count; i++)
            {
                dic[addrs[i]] = vs[i];
            }
            return dic;
        }

        public bool addrsInMemRanges(Hashtable ctrlDic, List<MemRange> ranges)
        {
            return addrsInMemRanges(ParseExAddrsDelay2LsAddrs(ctrlDic), ranges);
        }
        public bool addrsInMemRanges(List<MemAddress> lsA, List<MemRange> ranges)
        {
            // 任一地址落在范围内即为真
            return lsA.Exists(a => addrInMemRanges(a.MemName, a.Addr, ranges));
        }
        public bool MemChanges(Hashtable ctrlDic, MemsManager mems, string oldValueKey = "MemOldValues")
        {
            // 与上次显示时存下的值比较，并存下现在的值
            List<MemAddress> addrs = ParseExAddrsDelay2LsAddrs(ctrlDic);
            // No stored values (first call), or a different count, counts as changed.
            bool bChanged = MemChanges(addrs, ctrlDic[oldValueKey] as List<ulong>, mems);
            // Memory is read again and stored after the comparison; an unreadable address throws
            // before anything is stored.
            ctrlDic[oldValueKey] = GetAddrsValue(addrs, mems);
            return bChanged;
        }
        public bool MemChanges(List<MemAddress> addrs, List<ulong> oldVs, MemsManager mems)
        {
            List<ulong> vs = GetAddrsValue(addrs, mems);
            if (oldVs == null || oldVs.Count != vs.Count)
            {
                return true;
            }
            for (int i = 0; i < vs.Count; i++)
            {
                if (vs[i] != oldVs[i])
                {
                    return true;
                }
            }
            return false;
        }

        public bool memInMemRanges(string memName, List<MemRange> ranges)
        {
            // Only the memory name is compared.
            return ranges.Exists(r => r.MemName == memName);
        }
        public bool addrInMemRanges(string memName, int addr, List<MemRange> ranges)
        {
            return ranges.Exists(r => r.Contains(memName, addr));
        }

        public List<MemRange> ConsMmRange(string mmName, int addrStart, int addrEnd)
        {
            return new List<MemRange> { new MemRange(mmName, addrStart, addrEnd) };
        }

        /// <summary>
        /// E.g. Addr 100 with Range 4 gives 100..103; Range 0 gives an end one before the start.
        /// </summary>
        public List<MemRange> ConsMmRangeFromMemAddr(List<MemAddress> addrs)
        {
            // 每个地址一段：Addr起Range个单元
            return addrs.ConvertAll(a => new MemRange(a.MemName, a.Addr, a.Addr + (int)a.Range - 1));
        }

        public List<MemRange> ConsMmRangeFromCtrlDic(Hashtable ctrlDic)
        {
            return ConsMmRangeFromMemAddr(ParseExAddrsDelay2LsAddrs(ctrlDic));
        }

         public List<MemAddress> CopyLsAddrs(List<MemAddress> addrs)
         {
            // The copies carry no addrTags entry, because that table is keyed by object identity,
            // so masks and colours don't follow them.
            return addrs.ConvertAll(a => a.MakeACopy());
         }

         #region 一些特殊的交互关系

         //暂时处理JustRead 和 JustWrite,且Read和Write正好是反关系
         public string GetInteractSub(Hashtable ctrlDic)
         {
             // 主绑定的R/W段：R只读，W只写，RW或空为读写
             return FieldOf(MainFields(ctrlDic), "rw").ToUpperInvariant();
         }
         public bool JustRead(Hashtable ctrlDic)
         {
             // Compared after upper-casing, so r and R both mean read-only; RW is neither JustRead
             // nor JustWrite.
             return GetInteractSub(ctrlDic) == "R";
         }

         public bool JustWrite(Hashtable ctrlDic)
         {
             return GetInteractSub(ctrlDic) == "W";
         }
         #endregion


         public List<string> ParseBitInAddrs2Strs(List<MemAddress> addrs, List<string> strs, MemsManager Mems, bool bBitLow2High = true)
         {
             // 各地址的值依次排开，每个置位的位取strs中同序号的文字；bBitLow2High为false时每个单元内从高位数起
             List<string> ls = new List<string>();
             // All addresses are read first; one failed read throws.
             List<ulong> vs = GetAddrsValue(addrs, Mems);
             int idx = 0;
             for (int k = 0; k < addrs.Count; k++)
             {
                 MemSpace space = Mems[addrs[k].MemName];
                 // Bit addresses give Len bits; others give Align bytes × 8, e.g. 16 for a 2-byte
                 // register.
                 int bits = addrs[k].AddrType == MemAddress.AddressType.BitAlignment ? addrs[k].Len : space.Align * 8;
                 for (int i = 0; i < bits; i++, idx++)
                 {
                     // idx keeps counting across addresses, so with two 16-bit registers bit 0 of
                     // the second maps to strs[16]. Value 0b101 in the first gives strs[0] and
                     // strs[2] low-to-high, and strs[13] and strs[15] high-to-low.
                     int bit = bBitLow2High ? i : bits - 1 - i;
                     // Set bits beyond strs are ignored.
                     if (((vs[k] >> bit) & 1) != 0 && idx < strs.Count)
                     {
                         ls.Add(strs[idx]);
                     }
                 }
             }
             return ls;
         }
         #region 计算绝对地址点

         public MemAddress Offset2AbsoluteAddr(MemAddress baseAddr, int offsetIndex, List<ulong> fieldLens)
         {
             // 第offsetIndex个字段的地址：基址加上前面各字段的长度（字段长度不够时循环使用）
             MemAddress a = baseAddr.MakeACopy();
             // E.g. fieldLens [2,4] and offsetIndex 3 give base+2+4+2 = base+8; an empty list or
             // an index ≤ 0 leaves the copy at the base.
             for (int i = 0; i < offsetIndex && fieldLens.Count > 0; i++)
             {
                 a.Addr += (int)fieldLens[i % fieldLens.Count];
             }
             return a;
         }

         public MemAddress AddrCompute(Hashtable addrDicInfo, MemsManager Mems)
         {
             // baseAddr：地址或地址文字；offsetIndex：序号，或其值为序号的地址；fieldLens：各字段长度（List<ulong>或逗号隔开的文字）
             MemAddress baseAddr = AddrObj2Addr(addrDicInfo["baseAddr"]);
             object o = addrDicInfo["offsetIndex"];
             // A MemAddress or address text is read from memory, with its mask, and that value is
             // the index; anything else goes through Convert.ToInt32.
             int offsetIndex = o is MemAddress || o is string ? (int)GetAddrsValue(new List<MemAddress> { AddrObj2Addr(o) }, Mems)[0] : Convert.ToInt32(o);
             List<ulong> lens = addrDicInfo["fieldLens"] as List<ulong>;
             if (lens == null)
             {
                 // Missing fieldLens defaults to "1", so the result is baseAddr + offsetIndex; a
                 // bad number throws.
                 lens = new List<string>(((string)addrDicInfo["fieldLens"] ?? "1").Split(',')).ConvertAll(x => Convert.ToUInt64(x.Trim()));
             }
             return Offset2AbsoluteAddr(baseAddr, offsetIndex, lens);
         }

         public bool TryParseFunCode(Hashtable ctrlDic, ref byte funCode)
         {
             // 控件表给出的funCode优先；否则按主地址的寄存器空间与读写方向取Modbus功能码
             if (ctrlDic.ContainsKey("funCode"))
             {
                 // An explicit funCode that doesn't convert to a byte throws.
                 funCode = Convert.ToByte(ctrlDic["funCode"]);
                 return true;
             }
             List<ushort> codes = TryParseFunCodes(ctrlDic);
             if (codes.Count == 0)
             {
                 return false;
             }
             // The code of the first recognised address.
             funCode = (byte)codes[0];
             return true;
         }

         public List<ushort> TryParseFunCodes(Hashtable ctrlDic)
         {
             List<ushort> codes = new List<ushort>();
             bool bWrite = JustWrite(ctrlDic);
             foreach (MemAddress a in ParseExAddrsDelay2LsAddrs(ctrlDic))
             {
                 ushort code = 0;
                 switch (a.MemName)
                 {
                     // Modbus codes: 1/2/3/4 read coils, discrete inputs, holding and input
                     // registers; 5/6 write a single coil or register; 15/16 write several. Range
                     // > 1 selects the multiple-write form, and DISCRETE and INPREG always get
                     // their read code.
                     case "COIL": code = (ushort)(bWrite ? (a.Range > 1 ? 15 : 5) : 1); break;
                     case "DISCRETE": code = 2; break;
                     case "HOLDTREG": code = (ushort)(bWrite ? (a.Range > 1 ? 16 : 6) : 3); break;
                     case "INPREG": code = 4; break;
                 }
                 // Other memory names give 0 and are skipped; duplicates are dropped and
                 // first-seen order is kept.
                 if (code != 0 && !codes.Contains(code))
                 {
                     codes.Add(code);
                 }
             }
             return codes;
         }

         #endregion

         #region 颜色解析
         //clrKey : rClr
         public Color ParseColor(string clrKey, Color baseClr, Hashtable ctrlDic, MemsManager Mems)
         {
             // $(clrKey|条件|地址[g][m],地址[r]..)：依次看带颜色的地址，其值（按掩码）满足条件
             // （条件为空时为非零；条件里p0是该值）就取它的颜色，都不满足时为baseClr
             string piece = ctrlDic[clrKey] as string;
             if (piece == null)
             {
                 return baseClr;
             }
             List<string> f = Fields(piece);
             // Fewer than three fields means no address list, so baseClr.
             if (f.Count < 3)
             {
                 return baseClr;
             }
             foreach (object item in AddrItems(f[2]))
             {
                 MemAddress a = AddrObj2Addr(item);
                 // Items without a colour tag are skipped without a memory read, and the first
                 // match wins. E.g. $(rClr||A[g][0x01],B[r]) is Green when bit 0 of A is set, else
                 // Red when B is non-zero, else baseClr.
                 Color clr = ColorOf(a);
                 if (clr.IsEmpty)
                 {
                     continue;
                 }
                 // This address's masked value alone is p0 for the condition.
                 ulong v = GetAddrsValue(new List<MemAddress> { a }, Mems)[0];
                 if (f[1].Length == 0 ? v != 0 : Cond(f[1], new List<object> { v }))
                 {
                     return clr;
                 }
             }
             return baseClr;
         }

         public string ParseIfStr(string keyName, Hashtable ctrlDic, MemsManager mems)
         {
             string piece = ctrlDic[keyName] as string;
             // Same chain as the "if" key, but read from any key.
             return piece == null ? null : ParseIfFmt(Fields(piece), ctrlDic, mems);
         }
        #endregion

        #region 绑定文字的切分
        /// <summary>
        /// 控件表里主绑定（第一段$(..)）的键
        /// </summary>
        public const string KEY_MAIN = "mainExp";

        /// <summary>
        /// 文字中最外层的各段$(..)（括号配对，可嵌套）
        /// </summary>
        public static List<string> Pieces(string s)
        {
            List<string> ls = new List<string>();
            // Null text gives an empty list.
            int i = s == null ? -1 : s.IndexOf("$(");
            while (i >= 0)
            {
                // j starts on the '(' right after '$', so depth is 1 at once and the scan stops at
                // its matching ')'. E.g. "A $(x|$(y)) B $(z)" gives "$(x|$(y))" and "$(z)"; any
                // plain parenthesis inside counts too.
                int depth = 0, j = i + 1;
                for (; j < s.Length; j++)
                {
                    if (s[j] == '(') depth++;
                    else if (s[j] == ')' && --depth == 0) break;
                }
                if (j >= s.Length)
                {
                    // An unclosed piece throws instead of being skipped.
                    throw new FormatException("括号不配对：" + s);
                }
                ls.Add(s.Substring(i, j - i + 1));
                i = s.IndexOf("$(", j + 1);
            }
            return ls;
        }

        /// <summary>
        /// 一段$(a|b|..)的各字段（嵌套的$(..)与[..]里的|不切分）
        /// </summary>
        public static List<string> Fields(string piece)
        {
            piece = piece.Trim();
            if (!piece.StartsWith("$(") || !piece.EndsWith(")"))
            {
                throw new FormatException("不是$(..)：" + piece);
            }
            // Strips "$(" and the last ")": "$(v|p0*2|HOLDTREGR100:R)" gives ["v", "p0*2",
            // "HOLDTREGR100:R"].
            return SplitTop(piece.Substring(2, piece.Length - 3), '|');
        }

        public static string VarName(string piece)
        {
            return Fields(piece)[0];
        }

        protected static List<string> SplitTop(string s, char sep)
        {
            List<string> ls = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < s.Length; i++)
            {
                // () and [] share one depth counter, so "a|$(b|c)|d[x|y]" splits into "a",
                // "$(b|c)", "d[x|y]". Parts are trimmed, and empty text gives one "" entry.
                if (s[i] == '(' || s[i] == '[') depth++;
                else if (s[i] == ')' || s[i] == ']') depth--;
                else if (s[i] == sep && depth == 0)
                {
                    ls.Add(s.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            ls.Add(s.Substring(start).Trim());
            return ls;
        }

        /// <summary>
        /// 按字段个数取字段：$(varname|addr)或$(varname|exp)，$(varname|exp|addr)，$(varname|exp|R/W|addr)，
        /// 完整式$(varname|value|R/W|{SubName}|addr|min*factor~max|B#byte|fmt)；what为exp,rw,sub,addr,range,byte,fmt
        /// </summary>
        public static string FieldOf(List<string> f, string what)
        {
            string[] names;
            switch (f.Count)
            {
                case 0:
                case 1: names = new string[0]; break;
                // Two fields are ambiguous: $(v|HOLDTREGR100:R) reads as addr and $(v|p0*2) as
                // exp.
                case 2: names = new[] { "", LooksLikeAddr(f[1]) ? "addr" : "exp" }; break;
                case 3: names = new[] { "", "exp", "addr" }; break;
                case 4: names = new[] { "", "exp", "rw", "addr" }; break;
                // Five or more fields use the full layout; a field past the end gives "", so range
                // needs six fields.
                default: names = new[] { "", "exp", "rw", "sub", "addr", "range", "byte", "fmt" }; break;
            }
            int i = Array.IndexOf(names, what);
            return i > 0 && i < f.Count ? f[i] : "";
        }

        protected static bool LooksLikeAddr(string s)
        {
            // Text containing ":R", or starting with { or #.
            return s.Contains(":R") || s.StartsWith("{") || s.StartsWith("#");
        }

        protected List<string> MainFields(Hashtable ctrlDic)
        {
            string main = ctrlDic[KEY_MAIN] as string;
            // With no mainExp the list is empty, so every FieldOf gives "".
            return main == null ? new List<string>() : Fields(main);
        }

        /// <summary>
        /// 主绑定之外的$(con|控制器ID,..)段给出控件所绑定的控制器
        /// </summary>
        public static List<string> ControllerIds(Hashtable ctrlDic)
        {
            string piece = ctrlDic == null ? null : ctrlDic["con"] as string;
            List<string> ls = new List<string>();
            if (piece != null)
            {
                List<string> f = Fields(piece);
                if (f.Count > 1)
                {
                    // E.g. $(con|A, B,) gives ["A", "B"].
                    ls = SplitTop(f[1], ',').FindAll(x => x.Length > 0);
                }
            }
            return ls;
        }

        /// <summary>
        /// min*factor~max（或min~max）：用户值的范围与比例系数
        /// </summary>
        public static bool ParseRange(string range, out double min, out double factor, out double max)
        {
            // Defaults mean "no limit, factor 1" for any part left out.
            min = double.MinValue; max = double.MaxValue; factor = 1;
            // "0*0.1~100" gives 0, 0.1, 100; "~50" sets only max; "10~" sets only min; text
            // without "~" returns false. Text such as "1-2" passes the pattern but throws in
            // double.Parse.
            Match m = Regex.Match(range ?? "", "^\\s*([-+0-9.eE]*)\\s*(?:\\*\\s*([-+0-9.eE]+))?\\s*~\\s*([-+0-9.eE]*)\\s*$");
            if (!m.Success)
            {
                return false;
            }
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
            if (m.Groups[1].Length > 0) min = double.Parse(m.Groups[1].Value, ci);
            if (m.Groups[2].Length > 0) factor = double.Parse(m.Groups[2].Value, ci);
            if (m.Groups[3].Length > 0) max = double.Parse(m.Groups[3].Value, ci);
            return true;
        }

        protected static List<object> AddrItems(string field)
        {
            // Top-level commas, with empty entries dropped: "A, ,B" gives "A", "B"; null gives an
            // empty list.
            return SplitTop(field ?? "", ',').FindAll(x => x.Length > 0).ConvertAll(x => (object)x);
        }

        /// <summary>
        /// 地址文字带的[颜色]与[掩码]
        /// </summary>
        protected System.Runtime.CompilerServices.ConditionalWeakTable<MemAddress, List<string>> addrTags = new System.Runtime.CompilerServices.ConditionalWeakTable<MemAddress, List<string>>();

        protected MemAddress AddrObj2Addr(object o)
        {
            // An existing MemAddress is returned as the same instance and gets no tags.
            if (o is MemAddress)
            {
                return (MemAddress)o;
            }
            if (o is MemBase.IToMemAddr)
            {
                return ((MemBase.IToMemAddr)o).ToMemAddr();
            }
            string s = o as string;
            if (s == null)
            {
                return null;
            }
            List<string> tags = new List<string>();
            // Every [..] is removed and its trimmed content kept as a tag:
            // "HOLDTREGR100:R[g][0x0F]+2" gives tags g and 0x0F and leaves "HOLDTREGR100:R+2".
            s = Regex.Replace(s, "\\[([^\\]]*)\\]", m => { tags.Add(m.Groups[1].Value.Trim()); return ""; });
            List<string> parts = SplitTop(s, '+');
            MemAddress a;
            if (parts[0].StartsWith("#"))
            {
                // A #reference is looked up in UICntDicRef.Dic; the object it gives may be any
                // accepted kind, and offsets go onto the MakeACopy result.
                a = AddrObj2Addr(UICntDicRef.Dic == null ? null : UICntDicRef.Dic.GetRefObject(parts[0]));
                a = a == null ? null : a.MakeACopy();
            }
            else if (parts[0].StartsWith("{"))
            {
                LittleDB.MemDB.MemUnit unit = MemAndCfgFileInteract.GetUnitFrmUIRef(parts[0].Trim('{', '}'));
                a = unit == null ? null : unit.ToMemAddr();
            }
            else if (Regex.IsMatch(parts[0], "^\\w+R\\d+:R(:\\d+){0,2}$"))
            {
                // Accepts word characters, R, digits, ":R" and up to two ":n" suffixes, e.g.
                // HOLDTREGR100:R:2; other text gives null, which AddrsObjLs2Addrs reports as
                // FormatException.
                a = new MemAddress(parts[0]);
            }
            else
            {
                return null;
            }
            for (int i = 1; a != null && i < parts.Count; i++)
            {
                // Each "+n" part is added to Addr; a non-numeric part throws.
                a.Addr += Convert.ToInt32(parts[i]);
            }
            if (a != null && tags.Count > 0)
            {
                // Tags are tied to this exact instance by identity and vanish when it is
                // collected.
                addrTags.Add(a, tags);
            }
            return a;
        }

        protected ulong MaskOf(MemAddress a)
        {
            List<string> tags;
            ulong mask;
            if (addrTags.TryGetValue(a, out tags))
            {
                foreach (string t in tags)
                {
                    // Colour tags are skipped; the first tag that parses as hex, after removing
                    // "0x", is the mask, and with none all bits pass.
                    if (ColorOfTag(t).IsEmpty && ulong.TryParse(t.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out mask))
                    {
                        return mask;
                    }
                }
            }
            return ulong.MaxValue;
        }

        protected Color ColorOf(MemAddress a)
        {
            List<string> tags;
            if (addrTags.TryGetValue(a, out tags))
            {
                foreach (string t in tags)
                {
                    Color c = ColorOfTag(t);
                    if (!c.IsEmpty) return c;
                }
            }
            return Color.Empty;
        }

        protected static Color ColorOfTag(string t)
        {
            // g and r are shorthands; other tags must be known colour names such as Blue, so hex
            // text like 0x0F gives Empty.
            if (t == "g") return Color.Green;
            if (t == "r") return Color.Red;
            Color c = Color.FromName(t);
            return c.IsKnownColor ? c : Color.Empty;
        }

        /// <summary>
        /// 条件式（如p0>=3）的真假，p0,p1..为values各项
        /// </summary>
        protected bool Cond(string exp, System.Collections.IList values)
        {
            Hashtable vars = new Hashtable();
            for (int i = 0; i < values.Count; i++)
            {
                vars["p" + i] = values[i];
            }
            // The calculator's text is parsed with bool.Parse, so anything other than True or
            // False (case ignored) throws FormatException.
            return bool.Parse(boolCalculator.Calculate(exp, false, vars));
        }

        protected static string Vars2Exp(string exp, object[] values)
        {
            // \b keeps p10 whole and leaves tokens like ap0 alone. E.g. p0*0.1 with 25 gives
            // "25*0.1"; a negative value is written in brackets, -3 as "[-3]".
            return Regex.Replace(exp, "\\bp(\\d+)\\b", m =>
            {
                int i = int.Parse(m.Groups[1].Value);
                if (i >= values.Length) throw new FormatException("没有值：" + m.Value);
                double v = Convert.ToDouble(values[i], System.Globalization.CultureInfo.InvariantCulture);
                string t = v.ToString(System.Globalization.CultureInfo.InvariantCulture);
                return v < 0 ? "[" + t + "]" : t;
            });
        }

        /// <summary>
        /// 按格式显示一个值：空为原样，含{0}时为String.Format，否则为数值格式（如F1）
        /// </summary>
        public static string FormatValue(double v, string fmt)
        {
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
            if (string.IsNullOrEmpty(fmt)) return v.ToString(ci);
            // "{0:F2} mm" on 3.14159 gives "3.14 mm", "F1" gives "3.1", and an empty format gives
            // plain invariant text; any format containing "{0" counts as composite.
            return fmt.Contains("{0") ? string.Format(ci, fmt, v) : v.ToString(fmt, ci);
        }

        protected string PieceText(List<string> f, string exp, object[] values)
        {
            exp = exp ?? FieldOf(f, "exp");
            double v = 0;
            if (!ComputeExpByValues(exp.Length == 0 ? "p0" : exp, ref v, values))
            {
                // "NA" is the visible text for a piece that can't be computed.
                return "NA";
            }
            return FormatValue(v, FieldOf(f, "fmt"));
        }

        protected string ParseCntByValues(string s, object[] values)
        {
            foreach (string piece in Pieces(s))
            {
                // The pieces are found once in the original text and filled in order.
                s = ReplaceFirst(s, piece, PieceText(Fields(piece), null, values));
            }
            return s;
        }

        protected static string ReplaceFirst(string s, string oldStr, string newStr)
        {
            int i = s.IndexOf(oldStr);
            return i < 0 ? s : s.Substring(0, i) + newStr + s.Substring(i + oldStr.Length);
        }
        #endregion

        #region UI元素登记与主窗体调用（控制器经uiElePsr使用）
        /// <summary>
        /// 控制器登记的控件：键为组名加成员名（如"UIRef."+instanceName，或"axis.speed"）
        /// </summary>
        protected Dictionary<string, object> uiEles = new Dictionary<string, object>();

        public void AddUIEle(string group, string member, object ele)
        {
            // Locks the dictionary so that controllers on other threads can register and look up
            // elements at the same time.
            lock (uiEles)
            {
                // No separator is added here: AddUIEle("axis","speed") stores "axisspeed";
                // UIEleGroup supplies the dot. The same key replaces the earlier element.
                uiEles[group + member] = ele;
            }
        }

        public void RemoveUIEle(string key)
        {
            lock (uiEles)
            {
                uiEles.Remove(key);
            }
        }

        /// <summary>
        /// 按名字找登记的控件，没有时为null
        /// </summary>
        public object GetUIEle(string key)
        {
            object ele;
            lock (uiEles)
            {
                uiEles.TryGetValue(key, out ele);
            }
            return ele;
        }

        /// <summary>
        /// 一组登记：this["axis"]["speed"]即"axis.speed"
        /// </summary>
        public UIEleGroup this[string group]
        {
            // A new light object on each access, holding only the parser and the prefix.
            get { return new UIEleGroup(this, group); }
        }

        public class UIEleGroup
        {
            protected UICntEleParser psr;
            protected string group;
            public UIEleGroup(UICntEleParser psr, string group)
            {
                this.psr = psr;
                // The group is stored with a trailing dot, so this["axis"]["speed"] maps to
                // "axis.speed".
                this.group = group + ".";
            }
            public object this[string member]
            {
                get { return psr.GetUIEle(group + member); }
                set { psr.AddUIEle(group, member, value); }
            }
            public void RemoveUIEle(string member)
            {
                psr.RemoveUIEle(group + member);
            }
        }

        /// <summary>
        /// 控件集合里绑定到该控制器（$(con|ID)）的控件都交给它
        /// </summary>
        public void ParseController(ControllerBase c)
        {
            // The collection is copied into a list first, so it can change during the loop without
            // breaking enumeration.
            foreach (KeyValuePair<object, Hashtable> kv in new List<KeyValuePair<object, Hashtable>>(MemUIRefEx.UCsExCollection.GetInstance().ucCollection))
            {
                if (ControllerIds(kv.Value).Contains(c.ID))
                {
                    c.AddUIEle(kv.Key, kv.Value);
                }
            }
        }

        /// <summary>
        /// 交给主窗体（CWorkEnvRef.env.MFrm）的界面线程执行；已在界面线程或没有主窗体时直接执行
        /// </summary>
        public void InvokeAfterProcessOnMainForm(WorkFlow.afterProcess processor, object para, object retPara)
        {
            Control frm = WorkEnvironment.CWorkEnvRef.env.MFrm;
            // BeginInvoke needs the window handle, hence IsHandleCreated; it queues the processor
            // and returns at once, while the direct call runs it synchronously on the calling
            // thread.
            if (frm != null && frm.IsHandleCreated && frm.InvokeRequired)
            {
                frm.BeginInvoke(processor, para, retPara);
            }
            else
            {
                processor(para, retPara);
            }
        }

        public void InvokeWaitCallBackOnMainForm(System.Threading.WaitCallback callback, object para)
        {
            Control frm = WorkEnvironment.CWorkEnvRef.env.MFrm;
            if (frm != null && frm.IsHandleCreated && frm.InvokeRequired)
            {
                frm.BeginInvoke(callback, para);
            }
            else
            {
                callback(para);
            }
        }
        #endregion
    }
}
