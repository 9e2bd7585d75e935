using VelriFen.WorkFlow;
using AppCommonClassLibrary.AppCommonClass;
using AppCommonClassLibrary.Comm;
using VelriFen.Globals;
using VelriFen.Comm;

namespace VelriFen.NetWork
{ 
}
