namespace VelriFen.WorkFlow
{
    /// <summary>
    /// 消息（指令）接口，工作流的工作线程取出消息后调用Handling执行它
    /// </summary>
    public interface IMsg
    {
        void Handling();
    }

    /// <summary>
    /// 消息处理者
    /// </summary>
    public interface IMsgHandler
    {
        void MsgHandler(CMsg msg);
        void MsgHandlerBody(CMsg msg);
    }

    /// <summary>
    /// 消息广播者：BroadcastMsg立即广播，AddMsg把消息交给广播者稍后广播
    /// </summary>
    public interface IMsgBroadCastor
    {
        void BroadcastMsg(CMsg msg);
        void AddMsg(CMsg msg);
    }

    /// <summary>
    /// 消息处理完后的后处理者
    /// </summary>
    public delegate void afterProcess(object para, object retPara);

    /// <summary>
    /// 状态进入、离开及切换时执行的工作流程
    /// </summary>
    public delegate void WorkBody(IMsg msg);

    /// <summary>
    /// 消息类型，8位
    /// </summary>
    public enum EMsgType : byte { }
}
