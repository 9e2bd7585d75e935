namespace VelriFen.LittleDB
{
    /// <summary>
    /// 库中的一个数据项
    /// </summary>
    public interface IDataItem
    {
        object Value { get; set; }
        void ValueToKey(object value);
        IDataItem MakeACopy();
    }

    /// <summary>
    /// 配置（DbBase及其派生，如MemDB.ConfigFile），由ConfigFileManager保管
    /// </summary>
    public interface IConfigBase
    {
    }
}
