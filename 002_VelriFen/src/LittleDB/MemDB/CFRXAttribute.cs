using System.Xml.Serialization;
using AppCommonClassLibrary.AppCommonClass;
using VelriFen.Comm;
using VelriFen.CtrlRelCls;
using VelriFen.ModbusBase;

namespace VelriFen.LittleDB.MemDB
{
}
