/*
 * Ordered list of data items kept in a file through DbFile. Items is the serialized form: it turns
 * items into DataItemRecords on save and rebuilds them through CreateDataItem on load, which
 * subclasses override to choose the item class. Open replaces dic from the file, and AppendItem
 * and AppendRestItem reread the file, add items and write it back. OverWrite copies another list
 * item by item.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace VelriFen.LittleDB
{
    public class DBListBase
    {
        [XmlIgnore]
        public System.Collections.Generic.List<IDataItem> dic;

        protected string filePath;
        [XmlIgnore]
        public bool bEncrypt;
        [XmlIgnore]
        public bool BEncrypt
        {
            get
            {
                return bEncrypt;
            }
            set
            {
                bEncrypt = value;
            }
        }

        public DBListBase( bool bEncrypt )
        {
            this.bEncrypt = bEncrypt;
            dic = new System.Collections.Generic.List<IDataItem>();
        }

        public DBListBase()
        {
            dic = new System.Collections.Generic.List<IDataItem>();
        }

        /// <summary>
        /// Same file form as DbBase (see DbFile); false when the file is missing.
        /// </summary>
        public virtual bool Open( string filePath, bool bEncrypt )
        {
            this.filePath = filePath;
            this.bEncrypt = bEncrypt;
            // Loads into a new instance of the same runtime type, so a subclass's CreateDataItem
            // applies. A missing file keeps dic as it was and returns false, although filePath and
            // bEncrypt are already updated.
            DBListBase db = (DBListBase)DbFile.Load( GetType(), filePath, bEncrypt );
            if ( db == null ) return false;
            dic = db.dic;
            return true;
        }

        [XmlElement( "Item" )]
        public DataItemRecord[] Items
        {
            // The getter builds a new array on each call, so changing that array does not change
            // dic.
            get { return dic.Select( item => DataItemRecord.From( null, item ) ).ToArray(); }
            set
            {
                dic.Clear();
                // A null array loads as empty, and records whose type yields no item are skipped.
                foreach ( DataItemRecord r in value ?? new DataItemRecord[0] )
                {
                    IDataItem item = CreateDataItem( r.Type );
                    if ( item == null ) continue;
                    item.Value = r.Strs;
                    dic.Add( item );
                }
            }
        }

        protected virtual IDataItem CreateDataItem( string type )
        {
            return DataItemRecord.Create( type );
        }

        public virtual void Save( string filePath, bool bEncrypt )
        {
            DbFile.Save( this, filePath, bEncrypt );
        }

        public long FileLen
        {
            // Gives 0 when the file is missing or no path is set.
            get { return File.Exists( filePath ) ? new FileInfo( filePath ).Length : 0; }
        }

        /// <summary>
        /// Adds item at the end of the file, and to dic as well when bAddInCurMem.
        /// </summary>
        public virtual void AppendItem( string filePath, bool bEncrypt, IDataItem item, bool bAddInCurMem = true )
        {
            // A missing file starts from an empty list of the same type, which needs a
            // parameterless constructor, so the first append creates the file. The whole file is
            // read and rewritten on each call.
            DBListBase db = (DBListBase)DbFile.Load( GetType(), filePath, bEncrypt ) ?? (DBListBase)Activator.CreateInstance( GetType() );
            db.dic.Add( item );
            db.Save( filePath, bEncrypt );
            // The same item object goes into the file list and into dic.
            if ( bAddInCurMem ) dic.Add( item );
        }

        /// <summary>
        /// Adds to the file the items of dic past the number the file already holds.
        /// </summary>
        public virtual void AppendRestItem( string filePath, bool bEncrypt )
        {
            DBListBase db = (DBListBase)DbFile.Load( GetType(), filePath, bEncrypt ) ?? (DBListBase)Activator.CreateInstance( GetType() );
            // Example: dic holds 5 items and the file holds 3, so dic's items at index 3 and 4 are
            // added. A file holding as many items as dic or more gets nothing added.
            db.dic.AddRange( dic.Skip( db.dic.Count ) );
            db.Save( filePath, bEncrypt );
        }

        public virtual void Flush()
        {
            // Clearing first means a missing file leaves dic empty rather than stale.
            dic.Clear();
            Open( filePath, bEncrypt );
        }

        [XmlIgnore]
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        public void OverWrite( string filePath, bool bEncrypt )
        {
            // The scratch list is a plain DBListBase, so items load through the base
            // CreateDataItem; a missing file leaves this list empty.
            DBListBase cfg = new DBListBase();
            cfg.Open( filePath, bEncrypt );
            OverWrite( cfg );
        }

        public void OverWrite( DBListBase appCfg )
        {
            if ( appCfg == null )
                return;
            dic.Clear();
            // Items are copied through MakeACopy, so later changes to appCfg's items do not reach
            // this list.
            foreach ( IDataItem item in appCfg.dic )
                dic.Add( item.MakeACopy() );
        }

        /// <summary>
        /// Only the contents of the items both lists hold at the same place change.
        /// </summary>
        public void OverWriteJustCnt( DBListBase appCfg )
        {
            if ( appCfg == null )
                return;
            // Runs over the shorter count, and neither list changes length.
            for ( int i = 0; i < dic.Count && i < appCfg.dic.Count; i++ )
                dic[i].ValueToKey( appCfg.dic[i].Value );
        }

        public void OverWriteJustCnt( string filePath, bool bEncrypt )
        {
            // Only records the path and the encryption flag for this list.
            FilePath = filePath;
            BEncrypt = bEncrypt;
        }

        public virtual object MakeACopy()
        {
            // The copy has the same runtime type and path as this list, with copied items.
            DBListBase copy = (DBListBase)Activator.CreateInstance( GetType() );
            copy.filePath = filePath;
            copy.bEncrypt = bEncrypt;
            copy.OverWrite( this );
            return copy;
        }

        public override bool Equals( object obj )
        {
            DBListBase lbase = obj as DBListBase;
            if ( null == lbase ) return false;

            // Two lists are equal when they hold the same number of items; item contents are not
            // compared.
            return ( this.dic.Count == lbase.dic.Count );
        }
    }
}
