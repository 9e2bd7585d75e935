using System.Net.NetworkInformation;

namespace VelriFen.UCs.IPAddrs.IPAddrsControl
{
    /// <summary>
    /// 网络检查
    /// </summary>
    public static class Check
    {
        /// <summary>
        /// ip 在 1 秒内应答 ping 时为 true；ip 为空或无应答时为 false
        /// </summary>
        public static bool CheckPingNetTime(string ip)
        {
            if (string.IsNullOrEmpty(ip))
                return false;
            try
            {
                using (Ping ping = new Ping())
                    return ping.Send(ip, 1000).Status == IPStatus.Success;
            }
            catch (PingException)
            {
                return false;
            }
        }
    }
}
