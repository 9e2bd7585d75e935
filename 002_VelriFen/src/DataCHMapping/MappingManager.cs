/*
 * Links two transport ends for each mapping entry and relays data both ways, keeping the open
 * pairs under the entry's key. Open replaces any existing pair, wires each end's receive handler
 * to the other end's send, and records the pair only when both ends have opened. Close and
 * IsOpened share the same lock, and the ends are closed outside it.
 */
using System.Collections.Generic;

namespace VelriFen.DataCHMapping
{
    /// <summary>
    /// 按映射条目打开A、B两端并互相转发: A收到的数据发到B, B收到的发到A
    /// </summary>
    public class MappingManager
    {
        /// <summary>
        /// 已打开的映射两端, 键为MappingEntry.KeyID
        /// </summary>
        protected Dictionary<string, ITransition[]> mappings = new Dictionary<string, ITransition[]>();

        /// <summary>
        /// 按类型建一端; 现只有串口(COM)
        /// </summary>
        public static ITransition CreateInterface(ETransitionInterfaceType type, string id, string para)
        {
            return new COMInterface(id, para);
        }

        /// <summary>
        /// 同一KeyID已打开时先关闭; 任一端打不开时两端都关闭并返回false
        /// </summary>
        public bool Open(MappingEntry entry)
        {
            Close(entry.KeyID);
            ITransition a = CreateInterface(entry.MAType, entry.MAID, entry.MAPara);
            ITransition b = CreateInterface(entry.MBType, entry.MBID, entry.MBPara);
            // The handlers are attached before the ends open, so data arriving right after opening
            // already has a target; the id argument is ignored.
            a.RcvedEvent = (id, data) => b.TransData(data);
            b.RcvedEvent = (id, data) => a.TransData(data);
            // This short-circuits: if a fails to open, b is never opened, yet both get Close.
            if (!a.Open() || !b.Open())
            {
                a.Close();
                b.Close();
                return false;
            }
            lock (mappings)
                mappings[entry.KeyID] = new[] { a, b };
            return true;
        }

        public void Close(string keyID)
        {
            ITransition[] ends;
            lock (mappings)
            {
                if (!mappings.TryGetValue(keyID, out ends))
                    return;
                mappings.Remove(keyID);
            }
            // The ends are closed after the lock is released, so a slow close does not block other
            // callers.
            ends[0].Close();
            ends[1].Close();
        }

        public bool IsOpened(string keyID)
        {
            ITransition[] ends;
            lock (mappings)
                return mappings.TryGetValue(keyID, out ends) && ends[0].IsOpened && ends[1].IsOpened;
        }
    }
}
