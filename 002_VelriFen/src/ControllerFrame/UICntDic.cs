/*
 * Loads UI definition files of name=value entries into UICnts. An entry holding $(..) pieces
 * becomes a control table keyed by each piece's varname; any other entry is a plain string or a
 * reference. ParseUICntsDeeper then replaces references in control tables from the reference
 * database, the Spring context or this table, and binds each table's main address to a shared
 * MemAddress from addrPool. It also turns whole-entry references into renamed copies of their
 * targets. MakeACopy and OverWrite share cxt, uiRefs and addrPool but clone each control table.
 */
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
        public string name;
        public string type;
        /// <summary>
        /// Control table for type ctrl, the entry text for str or unresolved ref, or the referenced
        /// object once a ref is resolved.
        /// </summary>
        public object cnt;
        /// <summary>
        /// Keeps the reference text of a ref entry after its cnt is replaced by the object.
        /// </summary>
        public object tmp;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICntEle MakeACopy()
        {
            UICntEle ele = new UICntEle();
            ele.OverWrite(this);
            return ele;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OverWrite(UICntEle ele)
        {
            // 控件表另复制一份（表里的地址等对象仍共用）
            name = ele.name;
            type = ele.type;
            cnt = ele.cnt is Hashtable ? ((Hashtable)ele.cnt).Clone() : ele.cnt;
            // Strings and resolved objects other than tables are shared with the source, not
            // copied.
            tmp = ele.tmp;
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
        protected DbBase uiRefs;
        /// <summary>
        /// 同一地址文字的控件共用一个MemAddress，内存变化时按引用找到所有绑定的控件
        /// </summary>
        protected Dictionary<string, MemAddress> addrPool = new Dictionary<string, MemAddress>();

        public UICntDic()
        {
            UICnts = new Dictionary<string, UICntEle>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(string key)
        {
            // A null key gives false instead of the exception Dictionary would throw.
            return key != null && UICnts.ContainsKey(key);
        }

        public object this[string key]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				UICntEle ele;
				// A null or unknown key gives null; for a known key the result is cnt, not the
				// UICntEle.
				return key != null && UICnts.TryGetValue(key, out ele) ? ele.cnt : null;
			}
        }
        // The IoObject of the items can be easily accessed from this Container
        public IApplicationContext Cxt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				return cxt;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
				cxt = value;
			}
        }

        public IConfigBase CfgObjs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				// Not stored in this instance: each read returns whatever
				// ConfigFileManager.Current is at that moment.
				return ConfigFileManager.Current;
			}
        }

        public DbBase UIRefs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				return uiRefs;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
				uiRefs = value;
			}
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsObjInUIRefs(string str, ref object obj)
        {
            // Needs a database and the key present in it; on false, obj keeps the value the caller
            // passed.
            if (uiRefs == null || str == null || !uiRefs.Contains(str))
            {
                return false;
            }
            obj = uiRefs[str];
            return true;
        }

        // bParseRef ture means the cnt needs to be parsed further. Because this func
        // can also be used to do static data file overload.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadStaticDataFromDir(string dirPath, bool bEncrypt, bool bParseRef = true)
        {
            // 目录里每个文件（引用库.ui.ref/.dbx除外）都是name=value的SimpleCfgFile
            List<string> files = new List<string>(System.IO.Directory.GetFiles(dirPath));
            // The ordinal sort fixes the load order, so when a name appears in several files, the
            // last file in that order wins, as ParseEntry overwrites.
            files.Sort(System.StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (file.EndsWith(".ui.ref") || file.EndsWith(".dbx"))
                {
                    continue;
                }
                SimpleCfgFile sOp = new SimpleCfgFile(bEncrypt);
                sOp.Open(file, bEncrypt);
                // Loads without resolving; the single resolve pass after all files lets references
                // point across files.
                LoadStaticData(sOp, false);
            }
            if (bParseRef)
            {
                ParseUICntsDeeper();
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OverWrite(string dirPath, bool bEncrypt, bool bParseRef = true)
        {
            // 另读一份，同名项覆盖本表中的项，新项加入
            UICntDic dic = new UICntDic();
            // The scratch table shares context, references and address pool, so addresses bound
            // later reuse the same MemAddress objects.
            dic.cxt = cxt;
            dic.uiRefs = uiRefs;
            dic.addrPool = addrPool;
            // Passing false leaves resolving to one pass over the merged table below.
            dic.LoadStaticDataFromDir(dirPath, bEncrypt, false);
            foreach (UICntEle ele in dic.UICnts.Values)
            {
                if (UICnts.ContainsKey(ele.name))
                {
                    // An existing element is overwritten in place, so code holding that UICntEle
                    // sees the new content.
                    UICnts[ele.name].OverWrite(ele);
                }
                else
                {
                    UICnts[ele.name] = ele;
                }
            }
            if (bParseRef)
            {
                ParseUICntsDeeper();
            }
        }
        // 参数 strcxt 是一个字符串链表，每一个元素都是从相应文件中获取出来的
        // 注意：不支持任何从这个文件池中的对象到DataTable的映射
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadStaticData(SimpleCfgFile sOp, bool bParseRef = true)
        {
            foreach (object key in sOp.Keys)
            {
                ParseEntry((string)key, sOp[(string)key]);
            }
            if (bParseRef)
            {
                ParseUICntsDeeper();
            }
        }

        // Parse params in this ctx
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetRefObject(string refStr)
        {
            // 依次在引用库、Spring容器、本表中找（#可省）；找不到为null
            string key = refStr.TrimStart('#');
            // Example: "#abc" and "abc" both look up abc in the references and the context; only
            // "#abc" may fall back to this table and return the abc entry's cnt.
            object obj = null;
            if (ContainsObjInUIRefs(key, ref obj))
            {
                return obj;
            }
            if (cxt != null && cxt.ContainsObject(key))
            {
                return cxt.GetObject(key);
            }
            return refStr.StartsWith("#") ? this[key] : null;
        }

        // 判断的三种条件
        // 1：#开头的字符串
        // 2：封装后在UiRefDb中有对应项
        // 3：封装后在Cxt（ConfigManager）中有对应项
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsRef(string str)
        {
            object obj = null;
            // A leading # is enough, with no lookup; other strings count only when the database or
            // the context knows them.
            return str != null && (str.StartsWith("#") || ContainsObjInUIRefs(str, ref obj) || (cxt != null && cxt.ContainsObject(str)));
        }

        /// <summary>
        /// Keys are copied into an ArrayList first because values are replaced during the loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResolveHashtableRef(Hashtable htTmp)
        {
            // 值为引用的项换成所引用的对象；找不到的引用原样留下
            foreach (object key in new ArrayList(htTmp.Keys))
            {
                string str = htTmp[key] as string;
                // Text starting with $( is a binding piece, not a reference, and stays as text.
                if (str != null && !str.StartsWith("$(") && IsRef(str))
                {
                    object obj = GetRefObject(str);
                    if (obj != null)
                    {
                        // Only a found object replaces the text, so a value that looks like a
                        // reference but finds nothing keeps its string.
                        htTmp[key] = obj;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResolveObjectHashtableRef(UICntEle ele, Hashtable htTmp)
        {
            // 再由主绑定给出控件的地址（memAddress）、读写与范围（instanceRange.*）
            ResolveHashtableRef(htTmp);
            // $(dataIOPlace|64)、$(dataIOType|2048)：控制器按整数读这两项
            foreach (string key in new string[] { "dataIOPlace", "dataIOType" })
            {
                // Example: "$(dataIOPlace|64)" becomes the int 64, which is field 1 of the piece.
                // An already converted value is not a string, so a repeated pass leaves it alone.
                if (htTmp[key] is string)
                {
                    htTmp[key] = System.Convert.ToInt32(UICntEleParser.Fields((string)htTmp[key])[1]);
                }
            }
            string main = htTmp[UICntEleParser.KEY_MAIN] as string;
            if (main == null)
            {
                // Tables without a main binding get no address and no range.
                return;
            }
            List<string> f = UICntEleParser.Fields(main);
            // Only the first comma-separated address is bound; a field "x, y" binds x.
            string addr = UICntEleParser.FieldOf(f, "addr").Split(',')[0].Trim();
            // A table that already has memAddress keeps it, so repeated passes do not rebind it.
            if (!htTmp.ContainsKey("memAddress") && addr.Length > 0)
            {
                MemAddress ma;
                if (!addrPool.TryGetValue(addr, out ma))
                {
                    // The parser runs only the first time an address text is seen; later tables
                    // get the pooled object.
                    ma = new UICntEleParser().ParseAddrs(new List<object> { addr })[0];
                    addrPool[addr] = ma;
                }
                htTmp["memAddress"] = ma;
            }
            double min, factor, max;
            // A range that does not parse leaves instanceRange.* unset. The factor is parsed but
            // not stored, and Initial is set to 0.0 whenever a range parses.
            if (UICntEleParser.ParseRange(UICntEleParser.FieldOf(f, "range"), out min, out factor, out max))
            {
                htTmp["instanceRange.Min"] = min;
                htTmp["instanceRange.Max"] = max;
                htTmp["instanceRange.Initial"] = 0.0;
            }
        }
        // 这是处理过的upperElements.
        // 这个函数会把parameter解析为具体的reference（变量，控件等等）
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ParseUICntsDeeper()
        {
            // Control tables are resolved before whole-entry references, so a ref that copies
            // another control's table gets it with its address already bound.
            foreach (UICntEle ele in new List<UICntEle>(UICnts.Values))
            {
                if (ele.cnt is Hashtable)
                {
                    ResolveObjectHashtableRef(ele, (Hashtable)ele.cnt);
                }
            }
            // 整项引用：引用另一个控件项时复制其控件表，改为本项的名字
            foreach (UICntEle ele in new List<UICntEle>(UICnts.Values))
            {
                // Only entries whose cnt is still a string; once cnt holds a non-string object,
                // later passes skip the entry.
                if (ele.type == "ref" && ele.cnt is string)
                {
                    object obj = GetRefObject((string)ele.cnt);
                    if (obj == null)
                    {
                        // An unresolvable reference stays as its text, with tmp unset.
                        continue;
                    }
                    ele.tmp = ele.cnt;
                    if (obj is Hashtable)
                    {
                        Hashtable ht = (Hashtable)((Hashtable)obj).Clone();
                        // Example: entry btnB = #btnA gets a clone of btnA's table with
                        // instanceName btnB, while the MemAddress inside stays shared with btnA.
                        ht["instanceName"] = ele.name;
                        obj = ht;
                    }
                    ele.cnt = obj;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ParseEntry(string name, string strCnt)
        {
            // 控件项：每段$(varname|..)以varname为键存入控件表，第一段为主绑定；
            // 其余为引用（ref）或文字（str）
            UICntEle ele = new UICntEle();
            ele.name = name;
            List<string> pieces = UICntEleParser.Pieces(strCnt);
            // Text with no $(..) pieces is stored as a plain string or a reference.
            if (pieces.Count > 0)
            {
                Hashtable ht = new Hashtable();
                ht["instanceName"] = name;
                ht["UICnt"] = strCnt;
                // The first piece is also kept under KEY_MAIN, which ResolveObjectHashtableRef
                // reads for addr and range.
                ht[UICntEleParser.KEY_MAIN] = pieces[0];
                foreach (string piece in pieces)
                {
                    // If two pieces share a varname, the later one wins.
                    ht[UICntEleParser.VarName(piece)] = piece;
                }
                ele.type = "ctrl";
                ele.cnt = ht;
            }
            else
            {
                // IsRef is checked at load time, so cxt and uiRefs must be set before loading, or
                // a name known only there is stored as str.
                ele.type = IsRef(strCnt) ? "ref" : "str";
                ele.cnt = strCnt;
            }
            UICnts[name] = ele;
        }
        // 浅表复制
        // 可被override，可把不需要复制的eventItems过滤掉，
        // 根据具体情况添加其它过滤操作
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICntDic MakeACopy()
        {
            UICntDic dic = new UICntDic();
            dic.cxt = cxt;
            dic.uiRefs = uiRefs;
            dic.addrPool = addrPool;
            foreach (KeyValuePair<string, UICntEle> kv in UICnts)
            {
                // Each element is copied: control tables are cloned, while other cnt values and
                // the pool are shared.
                dic.UICnts[kv.Key] = kv.Value.MakeACopy();
            }
            return dic;
        }


        // 这个函数应该被重载以实现特定的功能过滤需求
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICntDic MakeACopyOtherThanCtrlCnt()
        {
            UICntDic dic = MakeACopy();
            foreach (KeyValuePair<string, UICntEle> kv in UICnts)
            {
                if (kv.Value.cnt is Hashtable)
                {
                    // Drops every entry whose cnt is a control table, keeping strings and resolved
                    // objects.
                    dic.UICnts.Remove(kv.Key);
                }
            }
            return dic;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearCtrlHashtables()
        {
            foreach (UICntEle ele in UICnts.Values)
            {
                // The tables are cleared in place: copies from MakeACopy hold clones and stay
                // filled, while anything holding these table objects sees them empty.
                if (ele.cnt is Hashtable)
                {
                    ((Hashtable)ele.cnt).Clear();
                }
            }
        }

        // Samely id item in the two dics will be merged.
        // with priority shift to dic1 (in case dic1 owns that item).
        // Merge返回一个新链表，其中的的picture view，
        // 和textbox等控件完全相同（但是对于Hashtable这样的控件，
        // 需要手动把Clone项目添加到clone新链表中。
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UICntDic Merge(UICntDic dic1, UICntDic dic2)
        {
            // dic2 is the base and dic1's entries overwrite same-named ones; the result keeps
            // dic2's addrPool.
            UICntDic dic = dic2.MakeACopy();
            foreach (KeyValuePair<string, UICntEle> kv in dic1.UICnts)
            {
                dic.UICnts[kv.Key] = kv.Value.MakeACopy();
            }
            // The context and references come from dic1 when it has them, otherwise from dic2.
            dic.cxt = dic1.cxt ?? dic2.cxt;
            dic.uiRefs = dic1.uiRefs ?? dic2.uiRefs;
            return dic;
        }
    }
}
