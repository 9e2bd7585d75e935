/*
 * Keeps labels showing the formatted value of the memory address each one is bound to. AddUIEle
 * tags a label's address with SortVer 2 before the base class registers the control. A MemChanged
 * message makes MsgHandlerBody find every registered control that shares the message's address
 * object, and then rewrite that control's text. The text comes from GetTextFromCtrlDic. It first
 * refreshes the memUnit field with the address's current value, then lets GetText pick a
 * formatter, so an override of GetText sees memUnit already updated.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using VelriFen.WorkFlow;
using VelriFen.Globals;
using VelriFen.ControllerFrame.MemUIRefEx;
using VelriFen.ControllerFrame.MemBaseEx;
using VelriFen.ControllerFrame.UIValidate;
using VelriFen.ControllerFrame.Interface;
using VelriFen.LittleDB.MemDB;

using MyIvTextBoxNameSpace;
using VelriFen.ControllerFrame.MemBaseEx.DRDisplay.Controllers;
using AppCommonClassLibrary.AppCommonClass;
using Spring.Context;
namespace VelriFen.ControllerFrame.Controllers
{
    namespace ConRefObj
    {
        /// <summary>
        /// Formats a memory value as label text. Other controllers reuse it through
        /// IGetTextFromHashTable.
        /// </summary>
        public class LabelViewCon : MemChangedCon,IGetTextFromHashTable
        {
            /// <summary>
            /// When ctrl is a Label, ctrlDic must hold a MemAddress under "memAddress" for the
            /// SortVer assignment to succeed.
            /// </summary>
            public override void AddUIEle(object ctrl, Hashtable ctrlDic)
            {
                // Any SortVer set earlier on a label's address is overwritten with 2 before
                // registration.
                if (ctrl is Label)
                {
                    (ctrlDic["memAddress"] as MemAddress).SortVer = 2;
                }
                base.AddUIEle(ctrl, ctrlDic);
            }
            public override void MsgHandlerBody(CMsg msg)                
            {
                switch (msg.type)
                {
                    case CMsg.enumType.MemChanged:
                        {
                            // Only this dictionary's memAddress entry is used, as the key for
                            // matching registered controls.
                            System.Collections.Hashtable ctrlDic = ((MemChangedMsg)msg).ctrlDic;
                            if (ctrlDic == null) return;
                            // ctrlDics is null until UpdateCtrlDic has run, and then no label is
                            // updated.
                            System.Collections.Generic.Dictionary<object, Hashtable> dic = ctrlDics;
                            if (dic == null)
                            {
                                return;
                            }
                            foreach (object ctrl in dic.Keys)
                            {
                                // Both sides are typed object, so == compares references: a
                                // control is refreshed only when its dictionary holds the very
                                // same MemAddress instance as the message, not merely an equal
                                // address.
                                if (ctrlDics[ctrl]["memAddress"] == ctrlDic["memAddress"] && IsBoundToMe(ctrl))
                                {
                                    // The control's own registered dictionary is passed rather
                                    // than the message's, so that control's dataIOType and format
                                    // entries apply.
                                    MemChangedControl(ctrl, ctrlDics[ctrl]);
                                }
                            }
                            break;
                        }
                    // Every other message type is ignored.
                    default:
                        {
                            break;
                        }
                }
            }
            #region UI Changed Response
            protected override void MemChangedControl(object ctrl, System.Collections.Hashtable ctrlDic)
            {
                // Non-label controls registered with this controller are left unchanged.
                if (
                    ctrl is Label
                    )
                {
                    (ctrl as Label).Text = GetTextFromCtrlDic(ctrlDic);
                }
            }
            /// <summary>
            /// 控件表的地址在当前寄存器配置里的定义单元，memVal为地址的值；没有定义时为null
            /// </summary>
            protected MemUnit memUnit;



            #region DataIO
            /// <summary>
            /// A "&lt;runtime type name&gt;Format" entry in ctrlDic overrides all other formatting.
            /// Example: a LabelViewDateTime looks for "LabelViewDateTimeFormat". Otherwise Base64
            /// types go to "DicFormatFunc0.ByBase64" and all others to DRFashion.FormatValue with
            /// dataIOType.
            /// </summary>
            protected virtual string GetText(System.Collections.Hashtable ctrlDic)
            {
                MemAddress mdrs = ((MemAddress)ctrlDic["memAddress"]);
                string formatOut;
                // ValueT里已是经地址格式换算的值（总线、AddUIEle换算过），不再换算
                ulong? value = mdrs.ValueT.Value;
                // 没有dataIOType时按0（十进制）显示
                TxtBoxDecimalType dataIOType = (TxtBoxDecimalType)Convert.ToInt32(ctrlDic["dataIOType"]);
                // The key is built from the runtime type, so a subclass instance does not pick up
                // an entry written under "LabelViewConFormat".
                if (!ctrlDic.Contains(this.GetType().Name + "Format"))
                {
                    if (dataIOType == TxtBoxDecimalType.Base64)
                    {
                        formatFuncRouteToBase64 func = (formatFuncRouteToBase64)
                        mems.GetMem("DicFormatFunc0.ByBase64");
                        // The function receives mems, the value as its decimal string and null,
                        // and its result is cast to string.
                        formatOut = (string)func(mems, value.Value.ToString(), null);
                    }
                    else
                    {
                        formatOut = DRFashion.FormatValue(value.Value, dataIOType);
                    }
                }
                else
                {
                    // A custom handler also receives the value as a decimal string. For example,
                    // 255 is passed as "255" whatever dataIOType says.
                    formatOut = (string)((IGetFormatHandler)ctrlDic[this.GetType().Name + "Format"]).
                        FormatHandler(mdrs.ValueT.Value.Value.ToString());
                }
                return formatOut;
            }
            #endregion
            #endregion
            #region implement iinterface
            public string GetTextFromCtrlDic(System.Collections.Hashtable ctrlDic)
            {
                // memUnit is overwritten on each call, so it reflects only the most recently
                // formatted control.
                memUnit = MemAndCfgFileInteract.GetMemUnit(ctrlDic, mems);
                if (memUnit != null)
                {
                    // A missing value is recorded in memUnit as 0.
                    memUnit.memVal = ((MemAddress)ctrlDic["memAddress"]).ValueT.Value ?? 0;
                }
                return GetText(ctrlDic);
            }
            #endregion
        }
    }
}
