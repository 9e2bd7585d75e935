/*
 * Converts values to and from a flat byte buffer in the machine's byte order. ToBytes appends each
 * value's bytes, and arrays and strings put their length after their data. FromBytes reads
 * backwards: it takes the value whose last byte sits at iCount-1 and lowers iCount past it, so
 * values come back in the reverse of the order written. For example, ToBytes of {5, "AB"} gives
 * {5,0,0,0,65,66,2,0} on a little-endian machine. FromBytes(string) with iCount 8 returns "AB" and
 * leaves iCount at 4, and FromBytes(int) then returns 5 and leaves 0.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace VelriFen.Globals
{
    public class BytesHelper
    {
        /// <summary>
        /// Encoders by exact runtime type. Arrays, List&lt;byte&gt; and strings get a 2-byte length
        /// suffix (read first when decoding from the end), and a null array or string encodes as {0, 0}.
        /// </summary>
        private static readonly Dictionary<Type, Func<object, IEnumerable<byte>>> Converters = new Dictionary<Type, Func<object, IEnumerable<byte>>>()
        {
            {typeof(bool),o=>BitConverter.GetBytes((bool)o)},
            {typeof(byte),o=>new byte[] { (byte)o }},
            {typeof(ushort) ,o=>BitConverter.GetBytes((ushort)o)},
            {typeof(uint) ,o=>BitConverter.GetBytes((uint)o)},
            {typeof(ulong) ,o=>BitConverter.GetBytes((ulong)o)},
            {typeof(short) ,o=>BitConverter.GetBytes((short)o)},
            {typeof(int) ,o=>BitConverter.GetBytes((int)o)},
            {typeof(long) ,o=>BitConverter.GetBytes((long)o)},
            {typeof(float) ,o=>BitConverter.GetBytes((float)o)},
            {typeof(double) ,o=>BitConverter.GetBytes((double)o)},
            {typeof(DateTime) ,o=>BitConverter.GetBytes(((DateTime)o).ToBinary())},
            {typeof(byte[]) ,ValueArrToBytes<byte>},
            {typeof(List<byte>) ,ValueArrToBytes<byte>},
            {typeof(ushort[]) ,ValueArrToBytes<ushort>},
            {typeof(uint[]) ,ValueArrToBytes<uint>},
            {typeof(ulong[]) ,ValueArrToBytes<ulong>},
            {typeof(short[]) ,ValueArrToBytes<short>},
            {typeof(int[]),ValueArrToBytes<int>},
            {typeof(long[]),ValueArrToBytes<long>},
            {typeof(float[]),ValueArrToBytes<float>},
            {typeof(double[]),ValueArrToBytes<double>},
            {typeof(string),StringToBytes},
        };
        /// <summary>
        /// Decoders by type, each given the buffer and iCount, that read the fixed-size value
        /// ending just before iCount, such as an int from bytes iCount-4 to iCount-1. They return
        /// null when the buffer or iCount is shorter than the value, and they leave iCount to
        /// FromBytes. There is no List&lt;byte&gt; decoder, so bytes written from a
        /// List&lt;byte&gt; are read back with typeof(byte[]).
        /// </summary>
        private static readonly Dictionary<Type, Func<byte[], int, object>> ObjConverters = new Dictionary<Type, Func<byte[], int, object>>()
        {
            {typeof(bool),(bytes,iCount)=>{
                if (bytes.Length < 1 || 1 > iCount)
                    return null;
                return BitConverter.ToBoolean(bytes,iCount-1);}
            },
            {typeof(byte),(bytes, iCount)=>{
                if (bytes.Length < 1 || 1 > iCount)
                    return null;
                return bytes[iCount-1];} 
            },
            {typeof(ushort) ,(bytes, iCount)=>{
                if (bytes.Length < 2 || 2 > iCount)
                    return null;
                return BitConverter.ToUInt16(bytes,iCount-2);} 
            },
            {typeof(uint) ,(bytes, iCount) =>{
                if (bytes.Length < 4 || 4 > iCount)
                    return null;
                return BitConverter.ToUInt32(bytes,iCount-4);} 
            },
            {typeof(ulong) ,(bytes, iCount) => {
                if (bytes.Length < 8 || 8 > iCount)
                    return null;
                 return BitConverter.ToUInt64(bytes,iCount-8);}
            },
            {typeof(short) ,(bytes, iCount)=> {
                if (bytes.Length < 2 || 2 > iCount)
                    return null;
                return BitConverter.ToInt16(bytes,iCount-2);}
            },
            {typeof(int) ,(bytes, iCount)=> {
                if (bytes.Length < 4 || 4 > iCount)
                    return null;
                 return BitConverter.ToInt32(bytes,iCount-4);}
            },
            {typeof(long) ,(bytes, iCount)=>{
                if (bytes.Length < 8 || 8 > iCount)
                    return null;
                return BitConverter.ToInt64(bytes,iCount-8);}
            },
            {typeof(float) ,(bytes, iCount)=> {
                if (bytes.Length < 4 || 4 > iCount)
                    return null;
                return BitConverter.ToSingle(bytes,iCount-4);}
            },
            {typeof(double) ,(bytes, iCount)=> {
                if (bytes.Length < 8 || 8 > iCount)
                    return null;
                 return BitConverter.ToDouble(bytes,iCount-8);}
            },
           {typeof(DateTime) ,(bytes, iCount)=>{
                if (bytes.Length < 8 || 8 > iCount)
                    return null;
                // ToBinary and FromBinary carry the DateTime's Kind as well as its ticks.
                return DateTime.FromBinary(BitConverter.ToInt64(bytes,iCount-8));} 
            },
            {typeof(byte[]) ,Bytes2Arr<byte>} ,
            {typeof(ushort[]) ,Bytes2Arr<ushort>},
            {typeof(uint[]) ,Bytes2Arr<uint>},
            {typeof(ulong[]) ,Bytes2Arr<ulong>},
            {typeof(short[]) ,Bytes2Arr<short>},
            {typeof(int[]) ,Bytes2Arr<int>},
            {typeof(long[]) ,Bytes2Arr<long>},
            {typeof(float[]) ,Bytes2Arr<float>},
            {typeof(double[]) ,Bytes2Arr<double>},
            {typeof(string) ,Bytes2Str},
        };
        public static byte[] ArrToBytes<T>(T[] array) where T : struct
        {
            // Raw copy of the array's memory: int[]{1, 2} gives {1,0,0,0,2,0,0,0} on a
            // little-endian machine.
            int len = Marshal.SizeOf(typeof(T)) * array.Length;
            byte[] bytes = new byte[len];
            // Pinning keeps the GC from moving the array while Marshal.Copy reads from its
            // address, and the handle is freed right after.
            GCHandle handle = GCHandle.Alloc(array, GCHandleType.Pinned);
            IntPtr ip = handle.AddrOfPinnedObject();
            Marshal.Copy(ip, bytes, 0, len);
            handle.Free();
            return bytes;
        }

        public static T[] ArrFromBytes<T>(byte[] bytes, int startIndex, int len) where T : struct
        {
            int tLen = Marshal.SizeOf(typeof(T));
            // Only whole elements are read: len 10 for int gives 2 elements from 8 bytes, and the
            // last 2 bytes are not read.
            int num = len / tLen;
            T[] datas = new T[num];
            GCHandle handle = GCHandle.Alloc(datas, GCHandleType.Pinned);
            IntPtr ip = handle.AddrOfPinnedObject();
            Marshal.Copy(bytes, startIndex, ip, tLen * num);
            handle.Free();
            return datas;
        }

        /// <summary>
        /// Builds a T and fills it from the bytes through ICusSerializable.FromBytes.
        /// </summary>
        protected static T Bytes2Obj<T>(byte[] bytes) where T : ICusSerializable, new()
        {
            T t = new T();
            t.FromBytes(bytes);
            return t;
        }

        /// <summary>
        /// Writes one byte per char, keeping only the low 8 bits of each char, and then a 2-byte
        /// length. On a little-endian machine "AB" becomes {65, 66, 2, 0}.
        /// </summary>
        protected static List<byte> StringToBytes(object obj)
        {
            if (obj == null)
                return new List<byte>() { 0, 0 };
            string str = obj as string;
            Debug.Assert(str != null);
            // The length is a ushort, so up to 65535 chars fit. In an unchecked context a longer
            // string keeps only its length modulo 65536 chars, so 65537 chars write 1.
            var len = (ushort)str.Length;
            char[] chs = new char[len];
            str.CopyTo(0, chs, 0, len);
            List<byte> list = new List<byte>(from ch in chs select (byte)(ch));
            list.AddRange(BitConverter.GetBytes(len));
            return list;
        }

        /// <summary>
        /// The suffix counts bytes, not elements. For example, int[]{1, 2} gives 8 data bytes
        /// followed by {8, 0}, 10 bytes in all.
        /// </summary>
        protected static List<byte> ValueArrToBytes<T>(object obj) where T : struct
        {
            if (obj == null)
                return new List<byte>() { 0, 0 };
            // A List<T> is copied to an array first, which is how List<byte> shares this encoder
            // with byte[].
            T[] datas = obj is List<T> ? (obj as List<T>).ToArray() : obj as T[];
            List<byte> bytes = BytesHelper.ArrToBytes(datas).ToList();
            // The byte total must fit a ushort (at most 65535), so an int[] may hold at most 16383
            // elements.
            ushort len = (ushort)(bytes.Count);
            bytes.AddRange(BitConverter.GetBytes(len));
            return bytes;
        }

        public static List<byte> ToBytes(IEnumerable<object> datas, IEnumerable<Type> ts = null)
        {

            if (ts == null)
            {
                // Each value is encoded by its exact runtime type. A null value throws on GetType,
                // and a value whose type has no encoder is left out of the buffer without notice.
                List<List<byte>> lsBytes = new List<List<byte>>();
                foreach (var data in datas)
                {
                    if (Converters.ContainsKey(data.GetType()))
                        lsBytes.Add(Converters[data.GetType()](data).ToList());
                }
                // Aggregate has no seed, so it throws InvalidOperationException when nothing was
                // encoded, as with empty datas.
                return lsBytes.Aggregate((a, b) => a.Concat(b).ToList());
            }
            else
            {
                // With types given, the i-th value is encoded by the i-th type instead of its
                // runtime type. The counts must match, or null comes back.
                if (datas.Count() != ts.Count())
                {
                    VelriFen.Globals.GM.WriteLine("待转为Bytes的对象数与数据类型数不相等");
                    return null;
                }
                List<List<byte>> lsBytes = new List<List<byte>>();
                int i = 0;
                foreach (var data in datas)
                {
                    var type = ts.ElementAt<Type>(i);
                    if (Converters.ContainsKey(type))
                        lsBytes.Add(Converters[type](data).ToList());
                    i++;
                }
                return lsBytes.Aggregate((a, b) => a.Concat(b).ToList());
            }
        }

        public static List<byte> ToBytes(object data, Type t = null)
        {
            // A given type must equal the runtime type exactly. A subtype or any other mismatch
            // logs and returns null, as does a type with no encoder.
            if (t == null)
                t = data.GetType();
            else
            {
                if (t != data.GetType())
                {
                    VelriFen.Globals.GM.WriteLine("与BytesHelper.ToBytes中指定类型与数据对象类型不符");
                    return null;
                }
            }
            if (Converters.ContainsKey(t))
                return Converters[t](data).ToList();
            else
                return null;
        }

        /// <summary>
        /// Reads the 2-byte length at iCount-2 and the len bytes just before it. A short buffer, too
        /// small an iCount or a zero length gives an empty array.
        /// </summary>
        protected static object Bytes2Arr<T>(byte[] bytes, int iCount) where T : struct
        {
            if (bytes.Length < 2 || iCount < 2) return new T[] { };
            ushort len = BitConverter.ToUInt16(bytes, iCount - 2);
            // Worked case: {1,0,0,0,2,0,0,0,8,0} with iCount 10 gives len 8 and start 10-8-2=0,
            // which decodes with T = int as int[]{1, 2}.
            if (iCount < len + 2 || len == 0)
                return new T[] { };
            return BytesHelper.ArrFromBytes<T>(bytes, iCount - len - 2, len);
        }

        protected static object Bytes2Str(byte[] bytes, int iCount)
        {
            if (bytes.Length < 2 || iCount < 2) return "";
            ushort len = BitConverter.ToUInt16(bytes, iCount - 2);
            if (iCount < len + 2 || len == 0)
                return "";
            // Each byte becomes one char of value 0-255, so a char above 255 written by
            // StringToBytes, such as U+0141, comes back as U+0041.
            return new string((from b in bytes.Skip(iCount - len - 2).Take(len) select (char)b).ToArray());
        }

        public static object FromBytes(Type t, byte[] bytes, ref int iCount)
        {
            // iCount marks the end of the unread part and must be from 1 to bytes.Length.
            // Otherwise nothing is read and iCount stays as it was.
            if (iCount > bytes.Length || iCount <= 0)
                return null;
            object ret = null;
            if (ObjConverters.ContainsKey(t))
            {
                ret = ObjConverters[t](bytes, iCount);
            }
            else
            {
                // For other types, t must have a public static Bytes2Obj taking the byte array. It
                // gets the whole buffer, not iCount.
                MethodInfo mi = t.GetMethod("Bytes2Obj");
                if (mi != null && mi.IsStatic)
                    ret = mi.Invoke(null, new object[] { bytes });
                else
                    GM.WriteLine("类" + t.FullName + "中不包含Bytes2Obj静态函数");
            }
            // A failed decode returns null and leaves iCount unchanged. Otherwise the chain below
            // lowers iCount by the bytes used. bool uses sizeof(bool), which is 1, because
            // Marshal.SizeOf gives 4 for bool. An empty array or string, which is also what a null
            // one decodes to, still costs its 2 length bytes.
            if (ret == null)
                return null;
            // A string is charged 1 byte per char plus the 2-byte length. Value arrays are
            // charged element size times length plus 2.
            if (t == typeof(string))
                iCount -= (((string)ret).Length + 2);
            else if (ret is byte[] || ret is ushort[] || ret is uint[] || ret is ulong[] ||
                      ret is short[] || ret is int[] || ret is long[] || ret is float[] || ret is double[])
                iCount -= (((Array)ret).Length * System.Runtime.InteropServices.Marshal.SizeOf(ret.GetType().GetElementType()) + 2);
            else if (t == typeof(bool))
                iCount -= sizeof(bool);
            else if (t == typeof(byte))
                iCount -= System.Runtime.InteropServices.Marshal.SizeOf(t);
            else if (t == typeof(ushort))
                iCount -= System.Runtime.InteropServices.Marshal.SizeOf(t);
            else if (t == typeof(uint))
                iCount -= System.Runtime.InteropServices.Marshal.SizeOf(t);
            else if (t == typeof(ulong))
                iCount -= System.Runtime.InteropServices.Marshal.SizeOf(t);
            else if (t == typeof(short))
                iCount -= System.Runtime.InteropServices.Marshal.SizeOf(t);
            else if (t == typeof(int))
                iCount -= System.Runtime.InteropServices.Marshal.SizeOf(t);
            else if (t == typeof(long))
                iCount -= System.Runtime.InteropServices.Marshal.SizeOf(t);
            else if (t == typeof(float))
                iCount -= System.Runtime.InteropServices.Marshal.SizeOf(t);
            else if (t == typeof(double))
                iCount -= System.Runtime.InteropServices.Marshal.SizeOf(t);
            else if (t == typeof(DateTime))
                iCount -= sizeof(long);
            else
                iCount -= System.Runtime.InteropServices.Marshal.SizeOf(ret);
            return ret;
        }
    }
}
