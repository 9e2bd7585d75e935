using VelriFen.ControllerFrame;
using System.Collections.Generic;
using System.Data.Common;

namespace VelriFen.LittleDB.MemDB
{
    /// <summary>
    /// Converts between memory units, config files and UI reference files; every member is static.
    /// </summary>
    public class MemAndCfgFileInteract
    {
        /// <summary>
        /// 读分两次，需注意
        /// 如果Cfg文件有问题也做处理，如key缺少或类型有问题
        /// 从ConfigFile -> 内存
        /// </summary>
        public static MemUnit GetMemUnit(System.Collections.Hashtable ctrlDic, MemsManager Mems)
        {
            // Returns null for any input, so callers must handle a null MemUnit.
            return null;
        }


        /// <summary>
        /// 控件变量栏输入值需要进行处理
        /// 1. 值 -> 寄存器字符
        /// </summary>
        public static ulong MemUnit2AddrValue(MemUnit unit, double value, bool bScale = true)
        {
            // Returns 0 whatever unit, value or bScale is passed.
            return 0;
        }

        /// <summary>
        /// 控件显示值需要对内存值做处理，需注意
        /// 1. 缩放 Scale
        /// 2. 字符 -> 值（做Viewformat处理，即TransportFmt_SingleToFloat，TransportFmt_FloatToDouble，TransportFmt_DoubleToUINT或反过来）
        /// 3. 浮点、双精度浮点或者整型
        /// </summary>
        public static double AddrValue2MemUnit(MemsManager Mems, MemUnit unit, bool bScale = true)
        {
            // Returns 0 whatever the register contents are.
            return 0;
        }
        /// <summary>
        /// .cfg文件绑定到内存里，写分两次，需注意
        /// 由于cfg文件可能和Mems现有的寄存器不匹配，此时需要调用 ExactMemsDependingCfg
        /// 第一步 : .cfg文件 -> 内存 
        /// </summary>
        public static void Cfg2Mem(ConfigFile cfg, MemsManager Mems)
        {
            
        }
        /// <summary>
        /// .cfg文件绑定到内存里，写分两次，需注意
        /// 由于cfg文件可能和Mems现有的寄存器不匹配，此时需要调用 ExactMemsDependingCfg
        /// 第二步 : 内存 -> .cfg文件
        /// </summary>
        public static void Mem2Cfg(ConfigFile cfg, MemsManager Mems)
        {
            
        }
        /// <summary>
        /// 查找Mems里是否含有.cfg文件所描述的内存，如果没有，重建Mems
        /// </summary>
        public static MemsManager ExactMemsDependingCfg(ConfigFile cfg, MemsManager Mems)
        {
            // Returns null, not the passed-in Mems, so callers must not replace their manager with
            // the result unchecked.
            return null;
        }

        /// <summary>
        /// 存在内存数据库.dbx
        /// 控制器、控件保存到.ui.ref文件中，再反过来生成相应的界面和控件
        /// 1. .dbx -> .ui.ref -> 界面，控件
        /// 2. 界面，控件 -> .ui.ref -> .dbx
        /// </summary>
        public static List<DbBase> GetUIRefFromDir(string dirPath, bool bEncrypt = false)
        {
            // Returns null for any directory and either encryption flag.
            return null;
        }

        /// <summary>
        /// 控件→内存
        /// 从控件变量输入出发，到内存的装换
        /// 1. 值 -> 寄存器字符
        /// </summary>
        public static ulong GetSaveMemUnitValue(MemsManager Mems, MemUnit unit, double value, bool bScale = true)
        {
            return 0;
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
            return 0;
        }


        /// <summary>
        /// 读文件的一种方式
        /// 使用交互控件中的：{MemRefKey}
        /// $(spdLv|1|{MemRefKey}num,0.1,1,3)
        /// </summary>
        public static MemUnit GetUnitFrmUIRef(string key)
        {
            // Returns null for any key, including an empty one.
            return null;
        }
    }

}
