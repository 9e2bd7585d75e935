/*
 * Base for database items that are stored as string lists. Subclasses define the conversion both
 * ways, and Value, ValueToKey and file loading all go through it. MakeACopy uses MemberwiseClone,
 * so reference fields such as lists are shared between the copy and its source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using VelriFen.Globals;

namespace VelriFen.LittleDB
{
    /// <summary>
    /// 数据项以字符串表存取（Lstr2Object/Object2Lstr），InsName是它在库里的键
    /// </summary>
    [Serializable]
    public abstract class DataItemBase : IDataItem
    {
        public string InsName;

        public abstract void Lstr2Object(List<string> ls);

        public abstract List<string> Object2Lstr();

        // 数据项的值即它的字符串表
        [XmlIgnore]
        public virtual object Value
        {
            // Each get builds a new list from the fields; setting a value that is not a list
            // passes null to Lstr2Object.
            get { return Object2Lstr(); }
            set { Lstr2Object(value as List<string>); }
        }

        // 只换内容（值），键不变
        public virtual void ValueToKey(object value)
        {
            Value = value;
        }

        public virtual IDataItem MakeACopy()
        {
            return (IDataItem)MemberwiseClone();
        }

        // 记录时的时间戳和记下的数值
        public string TimeStamp { get; set; }
        [XmlIgnore]
        public double DATTO { get; set; }

        // 从文件（每行一个字符串）读入数据项；没有文件名时不读，返回0为成功
        public virtual int FromStream(string filePath, bool bEncrypt)
        {
            // An empty path counts as success (0), while a missing file gives -1 and leaves the
            // item unchanged.
            if (string.IsNullOrEmpty(filePath))
            {
                return 0;
            }
            if (!File.Exists(filePath))
            {
                return -1;
            }
            Lstr2Object(new List<string>(bEncrypt ? SecurityCls.Decrypt(filePath).Split('\n') : File.ReadAllLines(filePath)));
            return 0;
        }
    }
}
