using System;
using System.Collections;
using VelriFen.WorkFlow;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class LabelViewParaInStrExCus : LabelViewCon
    {
        /// <summary>
        /// Backslashes in the path become slashes before it is resolved against the note sender.
        /// The resolved value must have a NoteText property, or this throws.
        /// </summary>
        protected override string GetText(Hashtable ctrlDic)
        {
            GM.ThrowOnFalse(ctrlDic.ContainsKey(MemoryTable.cNotePath));
            string strPath = (ctrlDic[MemoryTable.cNotePath] as string).Replace(@"\", @"/");
            CMemberResolve mr = CMemberResolve.Resolve(note.Sender, strPath);
            GM.ThrowOnFalse(mr != null);
            object objCus = mr.GetMemberValue();
            GM.ThrowOnFalse(GM.ExistPro(objCus, "NoteText"));
            return GM.GetPropertyValue(objCus, "NoteText").ToString();
        }
    }
}
