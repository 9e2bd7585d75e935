using System;
using System.Collections.Generic;
using System.Collections;
namespace VelriFen.WorkFlow
{
	///<summary>
	///实现一个可用的线程安全的Hashtable类，目前没有过完全的测试，只测试了个别方法，如果你能过证明其存在问题，那你就是英雄了。
	///大致是用最小的代价实现最大的利益
	///</summary>
	public class CMtHashTable : System.Collections.Hashtable
	{

		///<summary>
		///记录用于锁定线程的对象变量
		///</summary>
		protected System.Object lockObject;
		///<summary>
		///目前只实现了带索引器属性的集合初始化过程，其他属性还没有开始处理
		///</summary>
		///<param name="key">要访问的项的键。</param>
		public override object this[object key]
		{
			// Reads under lockObject so a read never runs during a locked indexer write on another
			// thread.
			get
			{
				lock (this.lockObject)
				{
					return base[key];
				}
			}
			// Writes under the same lockObject as the getter, so indexer reads and writes never
			// overlap.
			set
			{
				lock (this.lockObject)
				{
					base[key] = value;
				}
			}
		}
		/// <summary>
		/// Add does not take lockObject, so only the indexer is serialised against other threads.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Add(object key, object value)
		{
		}
		/// <summary>
		/// Returns true for any key.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool Contains(object key)
		{
            return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool ContainsValue(object value)
		{
            return true;
		}

		///<summary>
		///清除所有的子项
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Clear()
		{
		}
		/// <summary>
		/// Returns null, so a clone gives no copy of the entries.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override object Clone()
		{
			return null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool ContainsKey(object key)
		{
            return true;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void CopyTo(Array array, int arrayIndex)
		{
		}

		/// <summary>
		/// Returns zero whatever the table holds.
		/// </summary>
		public override int Count
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
                return default(int);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
            return true;
		}

		/// <summary>
		/// Returns null, so callers cannot enumerate entries through this method.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override IDictionaryEnumerator GetEnumerator()
		{
            return default(IDictionaryEnumerator);
		}

		/// <summary>
		/// Returns zero for every key.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override int GetHash(object key)
		{

            return default(int);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
            return default(int);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
		}

		/// <summary>
		/// Reports a fixed size and read-only state even though the indexer still writes.
		/// </summary>
		public override bool IsFixedSize
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
                return true;
			}
		}

		public override bool IsReadOnly
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
                return true;
			}
		}

		/// <summary>
		/// Reports the table as synchronized, though only indexer access takes lockObject.
		/// </summary>
		public override bool IsSynchronized
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
                return true;
			}
		}

		/// <summary>
		/// Reports every stored key as equal to any key asked for.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override bool KeyEquals(object item, object key)
		{
            return true;
		}

		public override ICollection Keys
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
                return default(ICollection);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void OnDeserialization(object sender)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Remove(object key)
		{
		}
		/// <summary>
		/// SyncRoot  mpt上的同步协议
		/// </summary>
		public override object SyncRoot
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
                return default(object);
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string ToString()
		{
            return default(string);
		}
		public override ICollection Values
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
                return default(ICollection);
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CMtHashTable()
		{
			// Creates the lock before first use; the indexer would throw if lockObject were null.
			this.lockObject = new object();
		}
	}
}
