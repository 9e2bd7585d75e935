using VelriFen.LittleDB;

namespace VelriFen.LittleDB
{
    namespace DataBases
    {

        /// <summary>
        /// File list whose item creation goes through the CreateDataItem override.
        /// </summary>
        public class ImExporterDb : DBListBase
        {
            protected override IDataItem CreateDataItem( string type )
            {
                return null;
            }
        }
    }
}
