using VelriFen.LittleDB;

namespace VelriFen.LittleDB
{
    namespace DataBases
    {

        /// <summary>
        /// File list whose item creation goes through the CreateDataItem override: whatever list or
        /// item file is imported, every item comes in as a plain string list.
        /// </summary>
        public class ImExporterDb : DBListBase
        {
            protected override IDataItem CreateDataItem( string type )
            {
                return new DataItems.DataItemLsStr();
            }
        }
    }
}
