/*
 * Declares the item contract that the database uses, plus an empty marker interface for
 * configuration objects; DataItemBase adds a setter to DATTO.
 */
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
        string TimeStamp { get; set; }
        double DATTO { get; }
        int FromStream(string filePath, bool bEncrypt);
    }

    /// <summary>
    /// 配置（DbBase及其派生，如MemDB.ConfigFile），由ConfigFileManager保管
    /// </summary>
    public interface IConfigBase
    {
    }
}
