namespace VelriFen.Globals
{
    /// <summary>
    /// 串口回调: 收到数据时带DataRcvedInfo, 打开/关闭时不带参数
    /// </summary>
    public delegate void afterComRcved(DataItems.DataRcvedInfo info = null);
}

namespace VelriFen.Globals.DataItems
{
    /// <summary>
    /// 串口收到的数据
    /// </summary>
    public class DataRcvedInfo
    {
        public object portObject;
        public byte[] rgus;
        public string strPort;
    }
}
