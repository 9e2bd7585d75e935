using System;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using VelriFen.Xml;

namespace VelriFen.ControllerFrame
{
    //mem地址配置的管理单元
    [Serializable, XmlRoot]
    public class MemAddrCfgUnit : XmlSerializeBase
    {
        //内存地址
        public string AddrStr;
        //值
        public string ValueStr;

        /// <summary>
        /// Overrides object equality, so collections that call Equals, such as List.Contains, go
        /// through this method: two units are equal when address and value texts match.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            MemAddrCfgUnit unit = obj as MemAddrCfgUnit;
            return unit != null && unit.AddrStr == AddrStr && unit.ValueStr == ValueStr;
        }
        public override int GetHashCode()
        {
            return (AddrStr + ":" + ValueStr).GetHashCode();
        }
    }
}
