/*
 * Keeps custom events as multicast delegates in CCommonFun's common dictionary, with one Hashtable
 * per object keyed by event name. These methods add and remove handlers but never raise the event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VelriFen.Globals;
using VelriFen.WorkFlow;

namespace VelriFen.CtrlRelCls
{
    public class CusEventManager
    {
        public static void AddEvent(object obj, string eventName, Delegate handler)
        {
            if (!CCommonFun.GetCommonDic().ContainsKey(obj) || (!CCommonFun.GetCommonDic()[obj].ContainsKey(eventName)))
            {
                if (CCommonFun.GetCommonDic().ContainsKey(obj))
                {
                    if (!CCommonFun.GetCommonDic()[obj].ContainsKey(eventName))
                        CCommonFun.GetCommonDic()[obj].Add(eventName, null);
                }
                else
                    CCommonFun.GetCommonDic()[obj] = new Hashtable() { { eventName, null } };
            }
            // Combining with a null entry yields just the handler. Adding the same handler twice
            // puts it in the invocation list twice.
            CCommonFun.GetCommonDic()[obj][eventName] = Delegate.Combine(CCommonFun.GetCommonDic()[obj][eventName] as Delegate, handler);
        }

        public static void RemoveEvent(object obj, string eventName, Delegate handler)
        {
            if (!CCommonFun.GetCommonDic().ContainsKey(obj) || (!CCommonFun.GetCommonDic()[obj].ContainsKey(eventName)))
                return;
            // Remove drops the last matching occurrence. When none is left, the entry stays and
            // holds null.
            CCommonFun.GetCommonDic()[obj][eventName] = Delegate.Remove(CCommonFun.GetCommonDic()[obj][eventName] as Delegate, handler);
        }
    }
}
