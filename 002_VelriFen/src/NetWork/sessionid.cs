/*
 * Wraps an int id with value equality and hashing, so sessionid values can key hashtables;
 * ToString gives the number in decimal.
 */
using System;

namespace VelriFen.NetWork
{
	/// <summary>
	/// 客户端标识,这里用socket的handler作为唯一标志
	/// </summary>
	public class sessionid
	{
        private int _id;

		public int id { get { return _id; }}
		public sessionid(int id) { _id = id; }

		public override bool Equals(object obj) { return _id.Equals(((sessionid)obj)._id); }
        
        public override int GetHashCode() { return _id.GetHashCode(); }
        
        public override string ToString() { return _id.ToString(); }
	}
}
