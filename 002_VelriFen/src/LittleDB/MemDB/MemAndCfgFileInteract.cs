/*
 * Converts between configuration-file units and MemsManager memory. It finds units by address or
 * by sign, and turns engineering values into raw register values and back, with scaling, clamping
 * and sign extension. It copies the configured values into memory and reads them back into the
 * config, and grows memory spaces so every unit fits. It also opens the database files found in a
 * folder. Units is the one walk over a config, and it fills PageNo and MemName on the way, which
 * the matching by MemName relies on.
 */
using System;
using System.IO;
using System.Globalization;
using VelriFen.ControllerFrame;
using System.Collections.Generic;
using System.Data.Common;

namespace VelriFen.LittleDB.MemDB
{
    public class MemAndCfgFileInteract
    {
        /// <summary>
        /// 读分两次，需注意
        /// 如果Cfg文件有问题也做处理，如key缺少或类型有问题
        /// 从ConfigFile -> 内存
        /// </summary>
        public static MemUnit GetMemUnit(System.Collections.Hashtable ctrlDic, MemsManager Mems)
        {
            // 按控件字典的memAddress在当前配置里找单元，找不到（或不是地址）为null
            MemAddress addr = ctrlDic == null ? null : ctrlDic["memAddress"] as MemAddress;
            // Only the current ConfigFile is searched; with none loaded, the result is null.
            ConfigFile cfg = ConfigFileManager.Current as ConfigFile;
            if (addr == null || cfg == null)
            {
                return null;
            }
            foreach (MemUnit unit in Units(cfg))
            {
                // MemName compares the name Units just set from AddrType; Offset is matched
                // against Addr.
                if (unit.MemName == addr.MemName && unit.Offset == addr.Addr)
                {
                    return unit;
                }
            }
            return null;
        }

        /// <summary>
        /// cfg的所有单元，同时填好页号和内存块名（即寻址方式：COIL，DISCRETE，HOLDTREG，INPREG）
        /// </summary>
        protected static IEnumerable<MemUnit> Units(ConfigFile cfg)
        {
            // Lazy: only the units actually enumerated get PageNo and MemName, so a search that
            // stops early leaves later units untouched.
            for (int i = 0; i < cfg.Pages.Count; i++)
            {
                foreach (MemUnit unit in cfg.Pages[i].Units)
                {
                    unit.PageNo = i;
                    unit.MemName = unit.AddrType.ToString();
                    yield return unit;
                }
            }
        }


        /// <summary>
        /// 控件变量栏输入值需要进行处理
        /// 1. 值 -> 寄存器字符
        /// </summary>
        public static ulong MemUnit2AddrValue(MemUnit unit, double value, bool bScale = true)
        {
            // 除以变换系数，取整后限在Min..Max之间；负值按补码存
            double raw = Math.Round(bScale && unit.ScalingFactor != 0 ? value / unit.ScalingFactor : value);
            // Clamping applies only when Min < Max; equal or reversed limits leave the value as
            // is.
            if (unit.Min < unit.Max)
            {
                raw = Math.Max(unit.Min, Math.Min(unit.Max, raw));
            }
            // E.g. value 12.34 with factor 0.1 rounds 123.4 to 123. A negative result goes through
            // long, so -5 becomes its 64-bit two's complement.
            return (ulong)(long)raw;
        }

        /// <summary>
        /// 控件显示值需要对内存值做处理，需注意
        /// 1. 缩放 Scale
        /// 2. 字符 -> 值（做Viewformat处理，即TransportFmt_SingleToFloat，TransportFmt_FloatToDouble，TransportFmt_DoubleToUINT或反过来）
        /// 3. 浮点、双精度浮点或者整型
        /// </summary>
        public static double AddrValue2MemUnit(MemsManager Mems, MemUnit unit, bool bScale = true)
        {
            // 读不到时为0；Min为负时按单元位数看作有符号数，再乘以变换系数
            string memName = unit.AddrType.ToString();
            ulong raw = 0;
            // A failed read gives 0, which looks the same as a stored zero.
            if (!Mems.GetAlignmentValue(memName, unit.Offset, ref raw))
            {
                return 0;
            }
            long value = (long)raw;
            int bits = Mems[memName].Align * 8;
            // Sign extension only when Min < 0. E.g. a 2-byte raw 0xFFFB has its top bit set, so
            // 65531 - 65536 = -5, and factor 0.1 gives -0.5.
            if (unit.Min < 0 && bits < 64 && (raw >> (bits - 1)) != 0)
            {
                value -= 1L << bits;
            }
            return bScale && unit.ScalingFactor != 0 ? value * unit.ScalingFactor : value;
        }
        /// <summary>
        /// .cfg文件绑定到内存里，写分两次，需注意
        /// 由于cfg文件可能和Mems现有的寄存器不匹配，此时需要调用 ExactMemsDependingCfg
        /// 第一步 : .cfg文件 -> 内存 
        /// </summary>
        public static void Cfg2Mem(ConfigFile cfg, MemsManager Mems)
        {
            // 有值（ValueStr，工程值）的单元写入内存
            foreach (MemUnit unit in Units(cfg))
            {
                // Units without ValueStr leave memory unchanged.
                if (!string.IsNullOrEmpty(unit.ValueStr))
                {
                    // ValueStr is parsed in the invariant culture; a bad value throws and stops
                    // the loop, leaving the earlier units written.
                    Mems.SetAlignmentValue(unit.MemName, unit.Offset, MemUnit2AddrValue(unit, double.Parse(unit.ValueStr, CultureInfo.InvariantCulture)));
                }
            }
        }
        /// <summary>
        /// .cfg文件绑定到内存里，写分两次，需注意
        /// 由于cfg文件可能和Mems现有的寄存器不匹配，此时需要调用 ExactMemsDependingCfg
        /// 第二步 : 内存 -> .cfg文件
        /// </summary>
        public static void Mem2Cfg(ConfigFile cfg, MemsManager Mems)
        {
            foreach (MemUnit unit in Units(cfg))
            {
                // Only units whose first cell is readable are refreshed; the rest keep their old
                // ValueStr.
                if (Mems.CanRead(unit.MemName, unit.Offset, 1))
                {
                    unit.ValueStr = AddrValue2MemUnit(Mems, unit).ToString(CultureInfo.InvariantCulture);
                }
            }
        }
        /// <summary>
        /// 查找Mems里是否含有.cfg文件所描述的内存，如果没有，重建Mems
        /// </summary>
        public static MemsManager ExactMemsDependingCfg(ConfigFile cfg, MemsManager Mems)
        {
            // 每个内存块要盖住的单元数
            Dictionary<string, int> lens = new Dictionary<string, int>();
            foreach (MemUnit unit in Units(cfg))
            {
                // Needed length = Offset + Len, with Len at least 1; e.g. offset 100 with Len 2
                // needs 102 units.
                int len, need = unit.Offset + Math.Max(unit.Len, 1);
                if (!lens.TryGetValue(unit.MemName, out len) || len < need)
                {
                    lens[unit.MemName] = need;
                }
            }
            // 缺的内存块新建，短的重建得够长并保留原内容；线圈和离散量每单元1字节，寄存器2字节
            foreach (KeyValuePair<string, int> kv in lens)
            {
                MemSpace old = Mems[kv.Key];
                // A space that is already long enough is kept as is.
                if (old != null && old.Len >= kv.Value)
                {
                    continue;
                }
                MemSpace space = new MemSpace { Name = kv.Key, Len = kv.Value };
                // An existing space keeps its Align; a new one gets 1 byte for COIL or DISCRETE
                // and 2 otherwise.
                space.Align = old != null ? old.Align : (kv.Key == "COIL" || kv.Key == "DISCRETE" ? 1 : 2);
                space.AllocateMem();
                // The old bytes are copied to the start, so existing values survive the resize.
                if (old != null && old.mem != null)
                {
                    Array.Copy(old.mem, space.mem, old.mem.Length);
                }
                // The same MemsManager is changed in place and returned.
                Mems.MemDic[kv.Key] = space;
            }
            return Mems;
        }

        /// <summary>
        /// 存在内存数据库.dbx
        /// 控制器、控件保存到.ui.ref文件中，再反过来生成相应的界面和控件
        /// 1. .dbx -> .ui.ref -> 界面，控件
        /// 2. 界面，控件 -> .ui.ref -> .dbx
        /// </summary>
        public static List<DbBase> GetUIRefFromDir(string dirPath, bool bEncrypt = false)
        {
            List<DbBase> dbs = new List<DbBase>();
            if (!Directory.Exists(dirPath))
            {
                return dbs;
            }
            // Only the folder itself is scanned, not subfolders.
            foreach (string file in Directory.GetFiles(dirPath))
            {
                if (file.EndsWith(".ui.ref") || file.EndsWith(".dbx"))
                {
                    DbBase db = new DbBase(bEncrypt);
                    // An error while opening a file propagates, and no list is returned.
                    db.Open(file, bEncrypt);
                    dbs.Add(db);
                }
            }
            return dbs;
        }

        /// <summary>
        /// 控件→内存
        /// 从控件变量输入出发，到内存的装换
        /// 1. 值 -> 寄存器字符
        /// </summary>
        public static ulong GetSaveMemUnitValue(MemsManager Mems, MemUnit unit, double value, bool bScale = true)
        {
            return MemUnit2AddrValue(unit, value, bScale);
        }
        /// <summary>
        /// 内存->控件
        /// 从内存视图变化开始，到控件上视图改变
        /// 1. 缩放 
        /// 2. 字符 -> 值（做Viewformat处理，即TransportFmt_SingleToFloat，TransportFmt_FloatToDouble，TransportFmt_DoubleToUINT或反过来）
        /// 3. 浮点、双精度浮点或者整型
        /// </summary>
        public static double GetMemUnitValue(MemsManager Mems, MemUnit unit, bool bScale = true)
        {
            return AddrValue2MemUnit(Mems, unit, bScale);
        }


        /// <summary>
        /// 读文件的一种方式
        /// 使用交互控件中的：{MemRefKey}
        /// $(spdLv|1|{MemRefKey}num,0.1,1,3)
        /// </summary>
        public static MemUnit GetUnitFrmUIRef(string key)
        {
            // key是单元的同义符（sign），在当前配置里找
            ConfigFile cfg = ConfigFileManager.Current as ConfigFile;
            if (cfg == null || string.IsNullOrEmpty(key))
            {
                return null;
            }
            foreach (MemUnit unit in Units(cfg))
            {
                // Exact, case-sensitive match on sign; the first matching unit wins.
                if (unit.sign == key)
                {
                    return unit;
                }
            }
            return null;
        }
    }

}
