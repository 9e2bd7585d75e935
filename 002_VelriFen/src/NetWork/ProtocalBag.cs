using System;
using VelriFen.WorkFlow;
using MyIpTextBox;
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

    public class GeneralNetBag : ProtocalBag
    {
        /// <summary>
        /// Returns a new bag and leaves this one as it is. Only MsgType, CntLen and Cnt are set.
        /// </summary>
        public override ProtocalBag ParseProtocalBagFromBytes(byte[] protocalBytes)
        {
            GeneralNetBag bag = new GeneralNetBag();

            // The header is 1 type byte followed by a 4-byte content length.
            if (protocalBytes.Length < 5)
            {
                throw new ArgumentException("Protocal bag header is incomplete.", "protocalBytes");
            }

            bag.MsgType = protocalBytes[0];
            bag.CntLen = MyFunction.ByteArrayToInt(protocalBytes, 1);
            // Bytes after the content are ignored. An 8-byte input allows CntLen 0 to 3, and 4 is
            // rejected.
            if (bag.CntLen < 0 || bag.CntLen > protocalBytes.Length - 5)
            {
                throw new ArgumentException("Protocal bag content length does not match the received bytes.", "protocalBytes");
            }
            bag.Cnt = new byte[bag.CntLen];
            Array.Copy(protocalBytes, 5, bag.Cnt, 0, bag.CntLen);
            return bag;
        }

        public override byte[] GetBytes()
        {
            // For example, CntLen 3 gives 8 bytes. Cnt must hold at least CntLen bytes, or the
            // copy throws.
            int total = 1 + 4 + CntLen;
            byte[] result = new byte[total];
            result[0] = MsgType;
            // The layout relies on this giving 4 bytes in the same order that ByteArrayToInt
            // reads.
            byte[] cntLenBytes = MyFunction.IntToByteArray(CntLen);
            Array.Copy(cntLenBytes, 0, result, 1, cntLenBytes.Length);
            Array.Copy(Cnt, 0, result, 5, CntLen);
            return result;
        }


    }
}
