/*
 * Keeps a page position. pageCurrent is the zero-based page and nCurrent is the index of its first
 * record, pageSize times pageCurrent. Each move raises pagerEventHandler before its bounds check,
 * so handlers see every request, including ignored ones, and see the position before it changes.
 * The constructor subscribes an empty default handler, so the event is not null after
 * construction. Callers set pageSize, pageCount and nMax; the moves read only pageSize, pageCount
 * and pageCurrent.
 */
using System;

namespace VelriFen.CtrlRelCls
{
    public enum EPagerEventType
    {
        EPAGEREVENTTYPE_PAGE_PRE,
        EPAGEREVENTTYPE_PAGE_NEXT,
        EPAGEREVENTTYPE_PAGE_TO
    }

    public delegate void PagerEvent(object sender, PagerEventArgus e);

    /// <summary>
    /// Carries the event type and page number, or an arbitrary object.
    /// </summary>
    public class PagerEventArgus : EventArgs
    {
        EPagerEventType eventType;
        int value;
        object obj;
        public PagerEventArgus(EPagerEventType eventType, int value)
        {
            this.eventType = eventType;
            this.value = value;
        }
        /// <summary>
        /// EventType keeps its default, the first member EPAGEREVENTTYPE_PAGE_PRE, and Value stays
        /// 0.
        /// </summary>
        public PagerEventArgus(object obj)
        {
            this.obj = obj;
        }
        public EPagerEventType EventType { get { return eventType; } }
        public int Value { get { return value; } }
        public object Obj { get { return obj; } }
    }
    public class PagerBase
    {
        public int pageSize = 1;
        public int nMax = 1;
        public int pageCount = 1;
        public int pageCurrent = 0;
        public int nCurrent = 0;
        /// <summary>
        /// 最近一次删除的记录标识
        /// </summary>
        public static string IDHasBeenDel;

        public event PagerEvent pagerEventHandler;

        public PagerBase()
        {
            pagerEventHandler += new PagerEvent(defaultPageEventHandler);
        }

        #region page-related
        public virtual void PagePre()
        {
            OnPagerEvent(new PagerEventArgus(EPagerEventType.EPAGEREVENTTYPE_PAGE_PRE, 0));
            if (pageCurrent == 0)
            {
                return;
            }
            // With pageSize 10 and pageCurrent 3, nCurrent becomes 20 and pageCurrent becomes 2.
            nCurrent = pageSize * (pageCurrent - 1);
            pageCurrent--;
        }
        public virtual void PageNext()
        {
            OnPagerEvent(new PagerEventArgus(EPagerEventType.EPAGEREVENTTYPE_PAGE_NEXT, 0));
            // With pageCount 5, page 4 is the last one and a further call changes nothing.
            if (pageCurrent >= (pageCount - 1))
            {
                return;
            }
            nCurrent = pageSize * (pageCurrent + 1);
            pageCurrent++;
        }
        public virtual void PageTo(int pageToNo)
        {
            OnPagerEvent(new PagerEventArgus(EPagerEventType.EPAGEREVENTTYPE_PAGE_TO, pageToNo));
            // Pages outside 0..pageCount-1 are ignored, but the event has already carried the
            // requested number.
            if (pageToNo < 0 || pageToNo >= pageCount)
            {
                return;
            }
            nCurrent = pageSize * pageToNo;
            pageCurrent = pageToNo;
        }
        protected virtual void defaultPageEventHandler(object sender, PagerEventArgus e)
        {
        }
        protected void OnPagerEvent(PagerEventArgus e)
        {
            if (pagerEventHandler != null)
            {
                // Handlers always receive a null sender.
                pagerEventHandler(null, e);
            }
        }
        #endregion
    }
}
