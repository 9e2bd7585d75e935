using System.Collections.Generic;
using System.Xml.Serialization;

namespace VelriFen.LittleDB
{
    /// <summary>
    /// 数据项以字符串表存取（Lstr2Object/Object2Lstr），InsName是它在库里的键
    /// </summary>
    public abstract class DataItemBase : IDataItem
    {
        public string InsName;

        public abstract void Lstr2Object(List<string> ls);

        public abstract List<string> Object2Lstr();

        // 数据项的值即它的字符串表
        [XmlIgnore]
        public virtual object Value
        {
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
    }
}
