/*
 * A small keyed configuration store. dic maps names to IDataItem values, and the Items property
 * converts it to and from DataItemRecord entries, so the XML form of the object, written through
 * DbFile with the given encrypt flag, is the file format. Open loads a whole object of the same
 * runtime type and copies its public, non-ignored members onto this instance, which refills dic
 * through the Items setter. AppendItem and AppendRestItem merge new keys into an existing file
 * without overwriting keys it already has, and OverWrite replaces the contents with copies from
 * another store.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Reflection;
using AppCommonClassLibrary.Crypto;
using System.Xml.Serialization;
using VelriFen.Xml;

namespace VelriFen.LittleDB
{
    public class DbBase : IConfigBase
    {
        protected Dictionary<string, IDataItem> dic;
        protected string filePath;
        /// <summary>
        /// XmlIgnore keeps the flag out of the file; Open takes it from its argument.
        /// </summary>
        [XmlIgnore]
        public bool bEncrypt = true;

        [XmlIgnore]
        public bool BEncrypt
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return bEncrypt; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { bEncrypt = value; }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DbBase(bool bEncrypt)
        {
            this.bEncrypt = bEncrypt;
            dic = new Dictionary<string, IDataItem>();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DbBase()
            : this(true) 
		{
		}
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual bool Open(string filePath,bool bEncrypt)
        {           
            // 文件与Save同一格式（见DbFile）；库的各项内容从读出的库拿过来，文件不存在时返回false
            this.filePath = filePath;
            this.bEncrypt = bEncrypt;
            // Loading by GetType() lets subclasses read their own type. On a null result, dic is
            // untouched but filePath and bEncrypt have already changed.
            DbBase db = (DbBase)DbFile.Load(GetType(), filePath, bEncrypt);
            if (db == null)
                return false;
            // Only public instance members are copied. XmlIgnore members are skipped, so the flag
            // and path just set are kept. Items is copied through its getter and setter, which
            // rebuilds dic with new item objects. Read-only fields and the indexer are skipped.
            foreach (MemberInfo m in GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                if (m.IsDefined(typeof(XmlIgnoreAttribute), true))
                    continue;
                if (m is FieldInfo f && !f.IsInitOnly)
                    f.SetValue(this, f.GetValue(db));
                else if (m is PropertyInfo p && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                    p.SetValue(this, p.GetValue(db, null), null);
            }
            return true;
        }
        /// <summary>
        /// 文件里的数据项（键、类型、字符串表）
        /// </summary>
        [XmlElement("Item")]
        public DataItemRecord[] Items
        {
            // The getter builds a new array on every read; changing that array does not change
            // dic.
            get { return dic.Select(kv => DataItemRecord.From(kv.Key, kv.Value)).ToArray(); }
            set
            {
                // The setter clears dic first and treats null as empty. Records for which
                // CreateDataItem returns null are dropped, and with duplicate keys the later
                // record wins.
                dic.Clear();
                foreach (DataItemRecord r in value ?? new DataItemRecord[0])
                {
                    IDataItem item = CreateDataItem(r.Type);
                    if (item == null)
                        continue;
                    item.Value = r.Strs;
                    dic[r.Key] = item;
                }
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual IDataItem CreateDataItem(string type)
        {
            return DataItemRecord.Create(type);
        }      
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Save(string filePath,bool bEncrypt)
        { 
            DbFile.Save(this, filePath, bEncrypt);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void AppendItem(string filePath, bool bEncrypt, IDataItem item)
        {          
            // 键是数据项的InsName，没有时用序号
            dic[(item as DataItemBase)?.InsName ?? dic.Count.ToString()] = item;
            AppendRestItem(filePath, bEncrypt);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void AppendRestItem(string filePath, bool bEncrypt)
        {
            // 文件里还没有的键补进文件；文件不存在时整个库存进去
            DbBase db = (DbBase)DbFile.Load(GetType(), filePath, bEncrypt);
            if (db == null)
            {
                Save(filePath, bEncrypt);
                return;
            }
            foreach (KeyValuePair<string, IDataItem> kv in dic)
            {
                if (!db.dic.ContainsKey(kv.Key))
                    db.dic[kv.Key] = kv.Value;
            }
            db.Save(filePath, bEncrypt);
        }
        /// <summary>
        /// A missing key reads as null, and writing to a missing key only shows an error; new keys
        /// enter through Items or AppendItem.
        /// </summary>
        public object this[string key]
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
               if (dic.ContainsKey(key))
                    return dic[key].Value;                
                else
                    return null;            
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (dic.ContainsKey(key))
                    dic[key].Value = value;
                else
                    FormMsgBox.ShowError("查当前配置是否含有" + key + "项目");                
            }
        }
        /// <summary>
        /// 判断sKey是否存在
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Contains(string key)
        {            
            return dic.ContainsKey(key);            
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Flush()
        {
            dic.Clear();
            // Reopens from the last path and flag. If that file is gone, Open returns false and
            // the store stays empty.
            Open(filePath, bEncrypt);
        }

        [XmlIgnore]
        public ICollection Keys
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return dic.Keys;                
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { ;}
        }
        [XmlIgnore]
        public string FilePath
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return filePath; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { filePath = value; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OverWrite(string filePath, bool bEncrypt)
        {
            // The file is read as a plain DbBase, so only Items is taken. A missing file leaves
            // cfg empty, and OverWrite then empties this store.
            DbBase cfg = new DbBase();
            cfg.Open(filePath, bEncrypt);
            OverWrite(cfg);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OverWrite(DbBase appCfg)
        {
            if (appCfg == null)
                return;

            this.dic.Clear();
            foreach (KeyValuePair<string, IDataItem> tmp in appCfg.dic)
            {                
                // Each item is copied, so the two stores never share item objects.
                dic[tmp.Key] = tmp.Value.MakeACopy();
            }           
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OverWriteJustCnt(DbBase appCfg)
        {
            if (appCfg == null)
                return;
            foreach ( var tmp in appCfg.dic)
            {
                // Each key in appCfg must already exist here, or the dictionary lookup throws
                // KeyNotFoundException.
                dic[tmp.Key] .ValueToKey(tmp.Value.Value);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OverWriteJustCnt(string filePath, bool bEncrypt)
        {
            DbBase cfg = new DbBase();
            cfg.Open(filePath, bEncrypt);
            OverWriteJustCnt(cfg);
        }
        /// <summary>
        /// 对象（如记录的数据桶）存成文件，bCompress时压缩
        /// </summary>
        public void SaveCompObj(object obj, string filePath, bool bCompress)
        {
            CompObjFile.SaveCompObj(obj, filePath, bCompress);
        }
        /// <summary>
        /// 对象文件里第ordinal（从1起）个对象，不是T或文件不存在时为null
        /// </summary>
        public IDataItem LoadFile<T>(string filePath, bool bEncrypt, int ordinal) where T : class, IDataItem
        {
            return CompObjFile.LoadFile<T>(filePath, bEncrypt, ordinal);
        }
      
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual object MakeACopy()
        {
            // Subclasses must override this before it is called.
            throw new Exception("派生类必须实现对应的拷贝函数!");
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (!(obj is DbBase))
                return false;
            DbBase another = (DbBase)obj;
            return this.ToString() == another.ToString();
        }
        /// <summary>
        /// 库的内容（即文件里的XML），Equals按它比较
        /// </summary>
        public override string ToString()
        {
            return XmlSerialUnserial.XmlSerialization(this);
        }
    }
}
