/*
 * Holds one string and its InsName, read from a list as entry 0 and entry 1, both trimmed; a list
 * shorter than two throws.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using AppCommonClassLibrary.AppCommonClass;
using VelriFen.ControllerFrame;
using VelriFen.Globals;

namespace VelriFen.LittleDB
{
	public class DataItemString : DataItemBase
	{
        public string Str;
        public override void Lstr2Object(List<string> ls)
        {
            Str = ls[0].Trim();
            this.InsName = ls[1].Trim();
        }

        public override List<string> Object2Lstr()
        {
            return new List<string>() { Str, InsName };
        }
    }
        
}
