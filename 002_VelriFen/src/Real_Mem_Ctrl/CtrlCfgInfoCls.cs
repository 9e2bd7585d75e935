/*
 * Reads a control's configuration table once, at construction, into typed fields. Each entry
 * passes through Cfg, which strips the $(key|...) wrapper, so later code works only with the plain
 * content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.ControllerFrame;

namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 控件的配置，取自InfoDics给出的控件表，每项写作$(键|内容)（界面定义文件的写法）或直接是内容：
    /// ParaExps：$(ParaExps|式0|式1..)，式中的地址（如HOLDTREGR10:R）取内存值，p0为第一个参数地址的值；
    /// ReadAddr、WriteAddr：读地址与写地址（存放控件值的中间变量），没有写地址的控件只读；
    /// viCode：显示条件，其中"_控件名"代表读地址的值；PsBc：有此项时参数先经Pre/PostCalculator自行计算；
    /// LstMemName、LstMemIdxStart、LstMemIdxEnd：列表所占的内存段
    /// </summary>
    public class CtrlCfgInfoCls
    {
        public Control ctrl;
        public Hashtable cfgDic;
        public List<string> ParaExps = new List<string>();
        public object PsBc;
        public string ViCode;
        public string ReadAddr;
        public string WriteAddr;
        public string LstMemName;
        public int LstMemIdxStart;
        public int LstMemIdxEnd;

        public CtrlCfgInfoCls(Control ctrl)
        {
            this.ctrl = ctrl;
            // The table may be null; Cfg then returns "" for every key.
            cfgDic = InfoDics.GetCtrlConfigDic(ctrl, null);
            // "$(ParaExps|HOLDTREGR10:R*2||p0+1)" becomes ["HOLDTREGR10:R*2", "p0+1"]; blank
            // pieces are dropped.
            foreach (string exp in Cfg("ParaExps").Split('|'))
            {
                if (exp.Trim().Length > 0) ParaExps.Add(exp.Trim());
            }
            // Empty text becomes null, so callers can test PsBc for presence.
            PsBc = Cfg("PsBc").Length > 0 ? Cfg("PsBc") : null;
            ViCode = Cfg("viCode");
            ReadAddr = Cfg("ReadAddr");
            WriteAddr = Cfg("WriteAddr");
            LstMemName = Cfg("LstMemName");
            // A missing or non-numeric entry leaves 0.
            int.TryParse(Cfg("LstMemIdxStart"), out LstMemIdxStart);
            int.TryParse(Cfg("LstMemIdxEnd"), out LstMemIdxEnd);
        }

        /// <summary>
        /// 配置项key的内容；没有时为""
        /// </summary>
        public string Cfg(string key)
        {
            object o = cfgDic == null ? null : cfgDic[key];
            string s = o == null ? "" : o.ToString().Trim();
            string head = "$(" + key + "|";
            // For "$(ReadAddr|HOLDTREGR3:R)" the 11-character head and the final ")" are removed,
            // giving "HOLDTREGR3:R". A wrapper that names a different key is returned whole.
            return s.StartsWith(head) && s.EndsWith(")") ? s.Substring(head.Length, s.Length - head.Length - 1).Trim() : s;
        }
    }
}
