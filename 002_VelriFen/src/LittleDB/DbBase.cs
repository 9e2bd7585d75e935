using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;

namespace VelriFen.LittleDB
{
    public class DbBase : IConfigBase
    {
        protected Dictionary<string, IDataItem> dic;
        protected string filePath;
        public bool bEncrypt = true;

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
            return true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual IDataItem CreateDataItem(string type)
        {
            return null;
        }      
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Save(string filePath,bool bEncrypt)
        { 
            
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void AppendItem(string filePath, bool bEncrypt, IDataItem item)
        {          
   
            ;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void AppendRestItem(string filePath, bool bEncrypt)
        {
            ;
        }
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
                dic[tmp.Key] .ValueToKey(tmp.Value.Value);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OverWriteJustCnt(string filePath, bool bEncrypt)
        {
        }
      
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual object MakeACopy()
        {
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
    }
}
