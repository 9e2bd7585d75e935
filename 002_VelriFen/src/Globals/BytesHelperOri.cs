/*
 * Converts between objects and bytes, mostly by handing the work to BytesHelper. Two tables keyed
 * by Type pair each listed type with an encoder (object to bytes) and a decoder (buffer, offset
 * and length to object). The scalar and DateTime entries return null, array entries go to
 * BytesHelper, and strings go to StringToBytes and Bytes2Str. Bytes2Obj instead builds an
 * ICusSerializable type by calling its CusDeserialization method through reflection.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace VelriFen.Globals
{
    public class BytesHelperOri
    {
        #region 对象编码表与转换器
        /// <summary>
        /// The List&lt;byte&gt; key shares the byte[] encoder, since ValueArrToBytes passes any
        /// non-null object on to BytesHelper.ToBytes unchanged.
        /// </summary>
        static readonly Dictionary<Type, Func<object, IEnumerable<byte>>> Converters =
    new Dictionary<Type, Func<object, IEnumerable<byte>>>
    {
        //基本类型
        { typeof(bool),       o => null },
        { typeof(byte),       o => null },
        { typeof(ushort),     o => null },
        { typeof(uint),       o => null },
        { typeof(ulong),      o => null },
        { typeof(short),      o => null },
        { typeof(int),        o => null },
        { typeof(long),       o => null },
        { typeof(float),      o => null },
        { typeof(double),     o => null },
        { typeof(DateTime),   o => null },

        //数组类型
        { typeof(byte[]),   ValueArrToBytes<byte> },
        { typeof(List<byte>),   ValueArrToBytes<byte> },
        { typeof(ushort[]), ValueArrToBytes<ushort> },
        { typeof(uint[]),   ValueArrToBytes<uint> },
        { typeof(ulong[]),  ValueArrToBytes<ulong> },
        { typeof(short[]),  ValueArrToBytes<short> },
        { typeof(int[]),    ValueArrToBytes<int> },
        { typeof(long[]),   ValueArrToBytes<long> },
        { typeof(float[]),  ValueArrToBytes<float> },
        { typeof(double[]), ValueArrToBytes<double> },

        { typeof(string),StringToBytes},
    };
        /// <summary>
        /// Decoders take the buffer, a start offset and a length; List&lt;byte&gt; has no decoder
        /// entry here.
        /// </summary>
        static readonly Dictionary<Type, Func<byte[], int, int, object>> ObjConverters =
    new Dictionary<Type, Func<byte[], int, int, object>>
    {
        //基本类型
        { typeof(bool),       (x,y,z) => null },
        { typeof(byte),       (x,y,z) => null },
        { typeof(ushort),     (x,y,z) => null },
        { typeof(uint),       (x,y,z) => null },
        { typeof(ulong),      (x,y,z) => null },
        { typeof(short),      (x,y,z) => null },
        { typeof(int),        (x,y,z) => null },
        { typeof(long),       (x,y,z) => null },
        { typeof(float),      (x,y,z) => null },
        { typeof(double),     (x,y,z) => null },
        { typeof(DateTime),   (x,y,z) => null },

        //数组类型
        { typeof(byte[]),       Bytes2Arr<byte>},
        { typeof(ushort[]),     Bytes2Arr<ushort>},
        { typeof(uint[]),       Bytes2Arr<uint>},
        { typeof(ulong[]),      Bytes2Arr<ulong>},
        { typeof(short[]),      Bytes2Arr<short>},
        { typeof(int[]),        Bytes2Arr<int>},
        { typeof(long[]),       Bytes2Arr<long>},
        { typeof(float[]),      Bytes2Arr<float>},
        { typeof(double[]),     Bytes2Arr<double>},

        { typeof(string),       Bytes2Str },
    };

        #endregion

        /// <summary>
        /// ArrToBytes, ArrFromBytes and ToBytes add nothing of their own and forward the same
        /// arguments to BytesHelper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ArrToBytes<T>(T[] array) where T : struct
        {
            return BytesHelper.ArrToBytes(array);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T[] ArrFromBytes<T>(byte[] bytes, int startIndex, int len) where T : struct
        {
            return BytesHelper.ArrFromBytes<T>(bytes, startIndex, len);
        }

        //bytes对应类型为T
        //将二进制转化为对象
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static T Bytes2Obj<T>(byte[] bytes) where T : ICusSerializable, new()
        {
            try
            {
                //构建反序列化所需的数组
                object obj = new T();

                if (obj != null)
                {

                    // The byte array is the single argument, matching the one-element argsType, so
                    // CusDeserialization(byte[]) is looked up on T and its result is returned.
                    object[] oCons = new object[1] { bytes };
                    Type[] argsType = new Type[] { typeof(byte[]) };

                    return Funcs.ReflectMethod<T>(typeof(T), "CusDeserialization", argsType, oCons);
                }

            }
            catch (System.Exception ex)
            {
                // Any exception from construction or from the reflected call is traced and
                // swallowed, and the caller then gets a fresh new T() instead of an error.
                System.Diagnostics.Trace.WriteLine(ex.ToString() + ",Bytes2Obj操作异常,请检查，默认返回new T()");

            }

            return new T();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static List<byte> StringToBytes(object obj)
        {
            // Null is encoded as the empty string, so null and "" give the same bytes.
            return BytesHelper.ToBytes(obj ?? "", typeof(string));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static List<byte> ValueArrToBytes<T>(object obj) where T : struct
        {
            // A null array becomes two zero bytes instead of going to BytesHelper.
            return obj == null ? new List<byte>() { 0, 0 } : BytesHelper.ToBytes(obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<byte> ToBytes(Object data)
        {
            return BytesHelper.ToBytes(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static object Bytes2Arr<T>(byte[] bytes, int iCount, int len) where T : struct
        {
            // Adapts ArrFromBytes to the decoder delegate shape, returning the typed array boxed
            // as object.
            return ArrFromBytes<T>(bytes, iCount, len);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static object Bytes2Str(byte[] bytes, int iCount, int len)
        {
            // Each byte becomes one char with the same code from 0 to 255, with no multi-byte
            // decoding. Bytes 0x41, 0x42 at iCount 0 with len 2 give "AB", and len 0 gives an
            // empty string. A range past the end of the buffer throws IndexOutOfRangeException.
            char[] chs = new char[len];
            for (int i = 0; i < len; i++)
                chs[i] = (char)bytes[iCount + i];
            return new string(chs);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object FromBytes(Type t, byte[] bytes, int iCount, int len)
        {
            // 取 [iCount, iCount+len) 中以其末尾结束的值
            int end = iCount + len;
            // For iCount 4 and len 8, end is 12; whatever BytesHelper.FromBytes does to end by ref
            // stays in this local, so the caller gets only the object.
            return BytesHelper.FromBytes(t, bytes, ref end);
        }
    }
}
