/*
 * Base for row objects shown in a DataGridView: an ID that also serves as the primary key, a row
 * index, and hooks through which subclasses define the columns and fill a DataRow.
 */
using System.Data;
using VelriFen.Globals;


namespace VelriFen.CtrlRelCls
{
    public class DataObjForDataGridView : IDataObjForDataGridView
    {
        protected string id;
        public virtual string ID
        {
            get { return id; }
            set { id = value;}
        }

        protected int rowIndex;
        public virtual int RowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }

        public virtual string GetPrimaryKey()
        {
            return ID;
        }
        
        protected DataTable dt;		
		
        public virtual DataTable GetDtScheme()
		{
			DataTable dt = new DataTable();
			AddColumns(ref dt);
			return dt;
		}
		
		protected virtual void AddColumns(ref DataTable dt)
		{ ; }
		
		/// <summary>
		/// The scheme is built once into the dt field and reused. NewRow only shapes a row and does
		/// not add it to the table.
		/// </summary>
		public virtual DataRow toDataRow(ResourceCulture res)
		{
			if (dt == null)
			{
				dt = GetDtScheme();
			}
			DataRow dr = dt.NewRow();
			ValueToDataRow(ref dr, res);
			return dr;
		}
		
		protected virtual void ValueToDataRow(ref DataRow dr, ResourceCulture res)
		{ ; }
    }
}
