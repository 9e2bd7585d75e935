/*
 * Shows the text from the base label view, rewritten in a fixed year-month-day 24-hour pattern
 * when it parses as a date and time, and unchanged otherwise.
 */
using System;
using System.Collections;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class LabelViewDateTime : LabelViewCon
    {
        protected override string GetText(Hashtable ctrlDic)
        {
            string text = base.GetText(ctrlDic);
            DateTime dateTime;
            // TryParse uses the current culture, so whether a text counts as a date depends on the
            // machine settings.
            if (DateTime.TryParse(text, out dateTime))
            {
                return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            return text;
        }
    }
}
