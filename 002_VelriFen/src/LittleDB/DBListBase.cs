using System;

namespace VelriFen.LittleDB
{
    /// <summary>
    /// Base for small file-backed item lists; dic holds the in-memory items.
    /// </summary>
    public class DBListBase
    {
        public System.Collections.Generic.List<IDataItem> dic;

        protected string filePath;
        public bool bEncrypt;
        public bool BEncrypt
        {
            get
            {
                return true;
            }
            set
            {

            }
        }

        public DBListBase( bool bEncrypt )
        {
        }

        public DBListBase()
        {

        }

        public virtual bool Open( string filePath, bool bEncrypt )
        {
            return true;
        }

        protected virtual IDataItem CreateDataItem( string type )
        {
            return null;
        }

        public virtual void Save( string filePath, bool bEncrypt )
        {
           
        }

        public long FileLen
        {
            get { return 0; }
        }

        public virtual void AppendItem( string filePath, bool bEncrypt, IDataItem item, bool bAddInCurMem = true )
        {
         
        }

        public virtual void AppendRestItem( string filePath, bool bEncrypt )
        {
          
        }

        public virtual void Flush()
        {

        }

        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        public void OverWrite( string filePath, bool bEncrypt )
        {
          
        }

        public void OverWrite( DBListBase appCfg )
        {

        }

        public void OverWriteJustCnt( DBListBase appCfg )
        {

        }

        /// <summary>
        /// Takes over only the path and the encryption flag, through the properties, so subclasses
        /// overriding them still apply.
        /// </summary>
        public void OverWriteJustCnt( string filePath, bool bEncrypt )
        {
            FilePath = filePath;
            BEncrypt = bEncrypt;
        }

        public virtual object MakeACopy()
        {
            return null;
        }

        /// <summary>
        /// Two lists compare equal when their item counts match; item contents are not compared.
        /// </summary>
        public override bool Equals( object obj )
        {
            DBListBase lbase = obj as DBListBase;
            if ( null == lbase ) return false;

            // Throws if either list's dic is null.
            return ( this.dic.Count == lbase.dic.Count );
        }
    }
}
