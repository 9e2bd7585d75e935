/*
 * Hashtable subclass that serializes access on one private lock object. Members that read or
 * change the table wrap the base call in that lock. Pure helpers such as hashing, key comparison,
 * Equals and ToString run without it. SyncRoot hands out the same lock, and Monitor locks are
 * reentrant, so a caller holding SyncRoot can run a check-then-add or a whole enumeration while
 * still calling the table's own members.
 */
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
			get
			{
				// Reads take the lock too, so a get waits for any write in progress.
				lock (this.lockObject)
				{
					return base[key];
				}
			}
			set
			{
				lock (this.lockObject)
				{
					base[key] = value;
				}
			}
		}
		/// <summary>
		/// Every member below takes lockObject and keeps the base table's behaviour.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Add(object key, object value)
		{
			lock (this.lockObject)
			{
				// A duplicate key makes Add throw, and the lock statement still releases the lock;
				// the indexer setter overwrites instead.
				base.Add(key, value);
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool Contains(object key)
		{
			lock (this.lockObject)
			{
				return base.Contains(key);
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool ContainsValue(object value)
		{
			lock (this.lockObject)
			{
				return base.ContainsValue(value);
			}
		}

		///<summary>
		///清除所有的子项
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Clear()
		{
			lock (this.lockObject)
			{
				base.Clear();
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override object Clone()
		{
			lock (this.lockObject)
			{
				// A shallow copy of the keys and values, taken while writers are held off.
				return base.Clone();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool ContainsKey(object key)
		{
			lock (this.lockObject)
			{
				return base.ContainsKey(key);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void CopyTo(Array array, int arrayIndex)
		{
			lock (this.lockObject)
			{
				// Copies the entries as DictionaryEntry items, under the lock.
				base.CopyTo(array, arrayIndex);
			}
		}

		public override int Count
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				lock (this.lockObject)
				{
					return base.Count;
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			// No lock: reference comparison only.
			return base.Equals(obj);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override IDictionaryEnumerator GetEnumerator()
		{
			lock (this.lockObject)
			{
				// The lock covers only creating the enumerator. To iterate while other threads
				// write, hold SyncRoot for the whole loop, since a change made during the loop
				// breaks the enumerator.
				return base.GetEnumerator();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override int GetHash(object key)
		{
			// No lock. When the base table calls this inside a locked member, that member's lock
			// is already held.
			return base.GetHash(key);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			lock (this.lockObject)
			{
				base.GetObjectData(info, context);
			}
		}

		public override bool IsFixedSize
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// No lock: these flags do not change with the contents.
				return base.IsFixedSize;
			}
		}

		public override bool IsReadOnly
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return base.IsReadOnly;
			}
		}

		/// <summary>
		/// Every member takes lockObject, so the table is synchronized.
		/// </summary>
		public override bool IsSynchronized
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
                return true;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override bool KeyEquals(object item, object key)
		{
			// No lock, for the same reason as GetHash.
			return base.KeyEquals(item, key);
		}

		public override ICollection Keys
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				lock (this.lockObject)
				{
					// Hashtable.Keys is a live view of the table, not a copy, so only fetching it
					// is locked; iterate it under SyncRoot.
					return base.Keys;
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void OnDeserialization(object sender)
		{
			// No lock.
			base.OnDeserialization(sender);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Remove(object key)
		{
			lock (this.lockObject)
			{
				base.Remove(key);
			}
		}
		/// <summary>
		/// SyncRoot  mpt上的同步协议
		/// </summary>
		public override object SyncRoot
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Locking this object from outside blocks every locking member of the table for as
				// long as the lock is held.
				return this.lockObject;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return base.ToString();
		}
		public override ICollection Values
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				lock (this.lockObject)
				{
					// Live view like Keys: iterate under SyncRoot.
					return base.Values;
				}
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CMtHashTable()
		{
			// The only constructor. It must set lockObject, since every locking member locks on
			// it.
			this.lockObject = new object();
		}
	}
}
