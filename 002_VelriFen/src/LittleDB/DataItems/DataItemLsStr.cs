/*
 * Holds a list of strings and copies it on the way in and out, so callers never share the internal
 * list. After the parameterless constructor, strs is null until Lstr2Object runs.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

using AppCommonClassLibrary.AppCommonClass;
using VelriFen.ControllerFrame;
using VelriFen.Globals;

namespace VelriFen.LittleDB.DataItems
{
    public class DataItemLsStr : DataItemBase
    {
        public List<string> strs;

        public DataItemLsStr() { ; }
        public DataItemLsStr(IEnumerable<string> ls) 
        {
            strs = new List<string>(ls);
        }

        public override void Lstr2Object(List<string> ls)
        {
            strs = new List<string>(ls); 
        }

        public override List<string> Object2Lstr()
        {
            return new List<string>(strs);
        }
    }
}
