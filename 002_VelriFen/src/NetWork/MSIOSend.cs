using VelriFen.WorkFlow;
using AppCommonClassLibrary.AppCommonClass;
using VelriFen.Globals;

namespace VelriFen.NetWork
{ 
}
