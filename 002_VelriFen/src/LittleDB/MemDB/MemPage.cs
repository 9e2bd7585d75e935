/*
 * Holds the memory configuration types: a named page of units, dynamic values with their validity
 * flags, and a general item that adds a Guid and a type name to a string-list item. Pages are
 * equal when names match and units match in order; the hash uses only the name, so equal pages
 * always hash alike.
 */
using System;
using System.Collections.Generic;

namespace VelriFen.LittleDB.MemDB
{
    /// <summary>
    /// 配置文件的一页寄存器单元
    /// </summary>
    public class MemPage
    {
        public string Name;
        public string PageData;
        public List<MemUnit> Units = new List<MemUnit>();

        public void AddUnit(MemUnit unit)
        {
            Units.Add(unit);
        }

        // 名字相同，单元按位置逐个相等
        public override bool Equals(object obj)
        {
            MemPage page = obj as MemPage;
            // PageData is not compared, so pages that differ only there are equal.
            if (page == null || page.Name != Name || page.Units.Count != Units.Count)
            {
                return false;
            }
            for (int i = 0; i < Units.Count; i++)
            {
                if (!Units[i].Equals(page.Units[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            return (Name ?? "").GetHashCode();
        }
    }

    // 配置的动态数据及其有效标志
    public class DynamicDataSer
    {
        public double[] DynamicValue;
        public byte[] DynamicValidate;
    }

    // 配置库的一般数据项：字符串表加类型和Guid
    public class DataItem : DataItems.DataItemLsStr
    {
        public Guid DataGuid;
        public string DataType;
    }
}
