using System.Xml.Serialization;
using AppCommonClassLibrary.AppCommonClass;
using VelriFen.CtrlRelCls;

namespace VelriFen.LittleDB.MemDB
{
}
