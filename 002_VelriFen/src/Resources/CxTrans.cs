/*
 * Holds the command words carried in custom-command messages, the enum of message kinds, and the
 * parameter object that holds a word. Each constant's value equals its name, so the commands are
 * matched as plain strings.
 */
namespace VelriFen.Resources
{
    /// <summary>
    /// 自定义命令消息(MsgInfoEnum.CustomCmd)的命令字
    /// </summary>
    public static class CxTrans
    {
        /// <summary>数据中心地址已保存,连接者应重新读取</summary>
        public const string TRANS_UPDATE_DCCSERVER_ADDR = "TRANS_UPDATE_DCCSERVER_ADDR";
        /// <summary>已连上数据中心</summary>
        public const string TRANS_CONN_TO_CXDCC_OK = "TRANS_CONN_TO_CXDCC_OK";
        /// <summary>与数据中心的连接已关闭</summary>
        public const string TRANS_DCC_CLOSE = "TRANS_DCC_CLOSE";
    }

    /// <summary>
    /// CMsg 的信息种类
    /// </summary>
    public enum MsgInfoEnum { None, CustomCmd }

    /// <summary>
    /// 自定义命令消息的参数
    /// </summary>
    public class CMsgPara
    {
        public string cmdKeyWord;

        public CMsgPara(string cmdKeyWord)
        {
            this.cmdKeyWord = cmdKeyWord;
        }
    }
}
