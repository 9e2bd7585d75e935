/*
 * A Hashtable that also records its keys in first-insertion order and returns that order from
 * Keys. Values and enumeration still follow the hashtable's own order.
 */
using System.Collections.Generic;
using System.Collections;


using VelriFen.Win32;
using VelriFen.Frms;

namespace VelriFen.Globals
{
    public class NoSortHashtable : Hashtable
    {
        ArrayList keys = new ArrayList();
       
        public override void Add(object key, object value)
        {
            base.Add(key, value);
            // base.Add throws on a duplicate key before the key is recorded, so the list holds
            // each key once.
            keys.Add(key);
        }

        public override System.Collections.ICollection Keys
        {
            get
            {
                // The internal list itself is returned.
                return keys;
            }
        }


        public override object this[object key]
        {
            get
            {
                return base[key];
            }
            set
            {
                if (!base.ContainsKey(key))
                {
                    keys.Add(key);
                }
                base[key] = value;
            }
        }


        public override void Clear()
        {
            base.Clear();
            keys.Clear();
        }

        public override void Remove(object key)
        {
            base.Remove(key);
            keys.Remove(key);
        }
    }
	
}
