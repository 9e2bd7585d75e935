/*
 * Codes follow one after another from ADD_RECORD = 1, so RELOAD_DATA is 7.
 */
namespace VelriFen.MsgHandling.Msg
{
    /// <summary>
    /// 消息代码(CMsg.msgCode)。从1起，未设代码(0)的消息不会被当成其中任何一种
    /// </summary>
    public enum EMsgCodes
    {
        ADD_RECORD = 1,
        ADD_RECORDS,
        DEL_RECORD,
        DEL_RECORDS,
        UPDATE_RECORD,
        UPDATE_RECORDS,
        RELOAD_DATA
    }
}
