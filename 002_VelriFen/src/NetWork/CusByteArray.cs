/*
 * Treats a list of byte chunks as one byte sequence without copying on Add. Each read maps a
 * logical index to a chunk and offset by walking the list from the front, and Length sums the
 * chunks each time, so lookups slow as chunks grow in number. find scans for an ASCII pattern from
 * curIdx.
 */
using System;
using System.Collections.Generic;

using VelriFen.ControllerFrame;
using AppCommonClassLibrary.AppCommonClass;
using VelriFen.Comm;
using System.Windows.Forms;
using VelriFen.AppConcreate;
using VelriFen.Globals;

namespace VelriFen.NetWork
{
	public class CusByteArray
	{
		List<byte[]> list;
		int startIndex;
		int length;
		/// <summary>
		/// Where find starts its search.
		/// </summary>
		public int curIdx;

		int GetLength()
		{
			int len = 0;
			foreach (byte[] arr in list)
			{
				len += arr.Length;
			}
			return len;
		}
		/// <summary>
		/// arrIndex must start at 0. With chunks of 3 and 4 bytes, index 5 gives arrIndex 1 and idx
		/// 2. An index past the end leaves arrIndex at the chunk count and idx unchanged.
		/// </summary>
		void indexOfArrIndexAndIndex(int startIndex, ref int arrIndex, ref int idx)
		{
			int index = startIndex;
			foreach (byte[] arr in list)
			{
				if (index < arr.Length)
				{
					idx = index;
					break;
				}
				else
				{
					index -= arr.Length;
					arrIndex++;
				}
			}
		}
		public int Length
		{
			get { return GetLength(); }
		}

		public void Add(byte[] arr)
		{
			list.Add(arr);
		}

		/// <summary>
		/// Drops the first len bytes: the chunk holding byte len is replaced by its tail, and later
		/// chunks are kept as they are; len at or past the end empties the buffer.
		/// </summary>
		public void CutFront(int len)
		{
			if (len >= GetLength()) { list = new List<byte[]>(); return; }
			int arrIndex = 0;
			int idx = 0;
			// Example: chunks of 3 and 4 bytes with len 5 keep only the last 2 bytes of the second
			// chunk.
			indexOfArrIndexAndIndex(len, ref arrIndex, ref idx);
			byte[] remain = list[arrIndex].BytesSubArr(idx, list[arrIndex].Length - idx);
			List<byte[]> tempList = new List<byte[]>();
			tempList.Add(remain);
			for (int i = arrIndex + 1; i < list.Count; i++)
			{
				tempList.Add(list[i]);
			}
			list = tempList;
		}
		public void CutFirstByteArr()
		{
			if (list.Count > 0)
			{
				list.RemoveAt(0);
			}
		}
		public void Clear()
		{
			list.Clear();
		}
		/// <summary>
		/// Example: with chunks of 3 and 4 bytes, startIndex 2 and count 3 take 1 byte from the
		/// first chunk and 2 from the second. When fewer bytes exist, the result still has count
		/// entries and the tail stays zero.
		/// </summary>
		public byte[] ToBytes(int startIndex, int count)
		{
			int totalCount = count;
			List<byte[]> rzltList = new List<byte[]>();
			foreach (byte[] arr in list)
			{
				if (startIndex < arr.Length)
				{
					int lenMax = arr.Length - startIndex;
					int Len = count > lenMax ? lenMax : count;
					rzltList.Add(arr.BytesSubArr(startIndex, Len));

					if (Len == lenMax)
					{
						count -= lenMax;
						startIndex = 0;
						continue;
					}
					else
					{
						break;
					}
				}
				else
				{
					startIndex -= arr.Length;
					continue;
				}
			}

			byte[] rzltBytes = new byte[totalCount];
			int idx = 0;
			foreach (byte[] arr in rzltList)
			{
				Array.Copy(arr, 0, rzltBytes, idx, arr.Length);
				idx += arr.Length;
			}
			return rzltBytes;
		}
		public byte this[int index]
		{
			get
			{
				int arrIndex = 0;
				int idx = index;
				indexOfArrIndexAndIndex(index, ref arrIndex, ref idx);
				// An index at or past the end throws ArgumentOutOfRangeException from the list.
				return list[arrIndex][idx];
			}
		}
		/// <summary>
		/// Compares arr only at startIndex and returns startIndex on a full match, otherwise -1.
		/// </summary>
		public int IndexOf(byte[] arr, int startIndex)
		{
			int length = arr.Length + startIndex;
			for (int i = startIndex; i < length; i++)
			{
				if (this[i] != arr[i - startIndex])
				{
					return -1;
				}
			}
			return startIndex;
		}
		/// <summary>
		/// Index of the first occurrence of str (as ASCII bytes) at or after curIdx, or -1.
		/// </summary>
		public int find(string str)
		{
			byte[] arr = System.Text.Encoding.ASCII.GetBytes(str);
			int len = GetLength();
			// The bound keeps every compared index inside the buffer; find does not move curIdx.
			for (int i = curIdx; i + arr.Length <= len; i++)
			{
				if (IndexOf(arr, i) == i)
				{
					return i;
				}
			}
			return -1;
		}
		public byte[] toBytes(int startIndex, int count)
		{
			return ToBytes(startIndex, count);
		}
		public List<byte[]> ByteArrs
		{
			// The list is new, but it holds the same chunk arrays.
			get { return new List<byte[]>(list); }
		}
		public void AddByteArrs(List<byte[]> byteArrs)
		{
			list.AddRange(byteArrs);
		}

		public CusByteArray()
		{
			list = new List<byte[]>();
		}
		public CusByteArray(byte[] arr)
			: this()
		{
			list.Add(arr);
		}
	}
}
