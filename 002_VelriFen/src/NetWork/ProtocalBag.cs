using System;
using VelriFen.WorkFlow;
using System.Windows.Forms;

namespace VelriFen.NetWork
{
    /// <summary>
    /// Fields marked NonSerialized are lost in serialization; syncId, strCnt, bEncrypt and
    /// finishedLen are kept. Each base method returns null and is meant to be overridden.
    /// </summary>
    [Serializable]
    public class ProtocalBag
    {
        public byte MsgType;
        public int CntLen;
        public byte[] Cnt;
        public int syncId;

        public string strCnt;
        public bool bEncrypt;
        [NonSerialized]
        public bool Delivered;
        [NonSerialized]
        public bool Finished;
        [NonSerialized]
        public DateTime deliverTime;
        [NonSerialized]
        public session SendTo;
        [NonSerialized]
        public int timeout;
        [NonSerialized]
        public afterProcess postSent;

        public int finishedLen;

        //not transfer as bytes over internet
        [NonSerialized]
        public DateTime recvTime;
        [NonSerialized]
        public session FromWhere;

        public virtual ProtocalBag ParseProtocalBagFromBytes(byte[] protocalBytes)
        {
            return null;
        }

        public virtual ProtocalBag MakeACopy()
        {
            return null;
        }

		public virtual byte[] GetBytes()
        {
            return null;
        }
    }

    /// <summary>
    /// On the wire: [MsgType u8][length int32][syncId int32][Cnt], length = 4 + CntLen, so the
    /// reply to a request carries the request's syncId.
    /// </summary>
    public class GeneralNetBag : ProtocalBag
    {
        /// <summary>
        /// Returns a new bag and leaves this one as it is. MsgType, CntLen, Cnt and syncId are set.
        /// </summary>
        public override ProtocalBag ParseProtocalBagFromBytes(byte[] protocalBytes)
        {
            GeneralNetBag bag = new GeneralNetBag();

            // The header is 1 type byte followed by a 4-byte length and the 4-byte syncId.
            if (protocalBytes.Length < 9)
            {
                throw new ArgumentException("Protocal bag header is incomplete.", "protocalBytes");
            }

            bag.MsgType = protocalBytes[0];
            bag.CntLen = MyFunction.ByteArrayToInt(protocalBytes, 1) - 4;
            // Bytes after the content are ignored. A 12-byte input allows CntLen 0 to 3, and 4 is
            // rejected.
            if (bag.CntLen < 0 || bag.CntLen > protocalBytes.Length - 9)
            {
                throw new ArgumentException("Protocal bag content length does not match the received bytes.", "protocalBytes");
            }
            bag.syncId = MyFunction.ByteArrayToInt(protocalBytes, 5);
            bag.Cnt = new byte[bag.CntLen];
            Array.Copy(protocalBytes, 9, bag.Cnt, 0, bag.CntLen);
            return bag;
        }

        public override byte[] GetBytes()
        {
            // For example, CntLen 3 gives 12 bytes. Cnt must hold at least CntLen bytes, or the
            // copy throws.
            int total = 1 + 4 + 4 + CntLen;
            byte[] result = new byte[total];
            result[0] = MsgType;
            // The layout relies on this giving 4 bytes in the same order that ByteArrayToInt
            // reads.
            byte[] cntLenBytes = MyFunction.IntToByteArray(4 + CntLen);
            Array.Copy(cntLenBytes, 0, result, 1, cntLenBytes.Length);
            Array.Copy(MyFunction.IntToByteArray(syncId), 0, result, 5, 4);
            Array.Copy(Cnt, 0, result, 9, CntLen);
            return result;
        }


    }
}
