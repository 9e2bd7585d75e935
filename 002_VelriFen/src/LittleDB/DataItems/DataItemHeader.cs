/*
 * A header item whose only value is TimeStamp, kept as a one-string list; reading takes the first
 * string and throws on an empty list.
 */
using System;
using System.Collections.Generic;

namespace VelriFen.LittleDB.DataItems
{
    /// <summary>
    /// 记录文件的头：开始记录的时间
    /// </summary>
    [Serializable]
    public class DataItemHeader : DataItemBase
    {
        public override void Lstr2Object(List<string> ls)
        {
            TimeStamp = ls[0];
        }

        public override List<string> Object2Lstr()
        {
            return new List<string> { TimeStamp };
        }
    }
}
