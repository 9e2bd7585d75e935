namespace VelriFen.DataCHMapping
{
    /// <summary>
    /// 映射一端收到数据: id为该端的IID
    /// </summary>
    public delegate void dataRcved(string id, byte[] data);

    /// <summary>
    /// 映射一端的接口类型
    /// </summary>
    public enum ETransitionInterfaceType
    {
        COM
    }

    /// <summary>
    /// 数据通道映射的一端: 发送数据, 收到数据时触发RcvedEvent
    /// </summary>
    public interface ITransition
    {
        ETransitionInterfaceType IType { get; set; }
        string IID { get; set; }
        void TransData(byte[] tranData);
        dataRcved RcvedEvent { get; set; }
        bool Open();
        void Close();
        bool IsOpened { get; set; }
    }
}
