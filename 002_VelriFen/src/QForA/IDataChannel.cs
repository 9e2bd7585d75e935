/*
 * Contract for a transport that is opened, sends frames and reads replies. Bytes collect in a
 * CusByteArray buffer, and a DelResolveRecvBuff resolver takes one complete reply out of it,
 * returning the bytes it consumed or 0 to wait for more. RecvData joins the two within a response
 * time. bOpCanceled and bIsBusy let callers stop or hold back a transfer, and
 * AfterOpened/AfterClosed report state changes.
 */
using VelriFen.NetWork;
using VelriFen.WorkFlow;

namespace VelriFen.QForA
{
    /// <summary>
    /// 从接收缓存中解析出一个完整的应答: 返回消耗的字节数(0为尚不完整), retObj为解析结果
    /// </summary>
    public delegate int DelResolveRecvBuff(CusByteArray recvBuffer, object para, ref object retObj);

    /// <summary>
    /// 数据通道: 打开/关闭, 发送一帧, 在应答时间内接收并由resolver解析, 可取消
    /// </summary>
    public interface IDataChannel
    {
        bool Open();
        void Close();
        bool IsOpened { get; }
        bool BNewOpened { get; set; }
        event afterProcess AfterOpened;
        event afterProcess AfterClosed;
        int SendInterval { get; }
        void SendData(object data);
        bool SendDataBytes(byte[] sendBuffer);
        byte[] RecvDataBytes(int waitMiniSecond);
        /// <summary>
        /// Settable, so the reply format can be changed on an open channel without replacing the
        /// channel.
        /// </summary>
        DelResolveRecvBuff resolver { get; set; }
        object RecvData(int responseTime, object resolveRef);
        void ClearRecvBuffer();
        void ClearBrokenData();
        bool bOpCanceled { get; set; }
        bool bIsBusy { get; set; }
    }
}
