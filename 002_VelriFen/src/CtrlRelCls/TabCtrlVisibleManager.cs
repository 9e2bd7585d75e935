/*
 * Hides tab pages and shows them again by name, by text or by page object. For each registered
 * page it remembers the TabControl and the original position. AddTabCtrl must record a control's
 * pages before any of them is hidden. Hiding removes a page from its control, and showing
 * reinserts it at its recorded index. NextPage walks, in original order, the pages whose
 * configuration has a view condition and read-address content. ShowControl and HideControl act on
 * the page the walk currently stands on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VelriFen.Real_Mem_Ctrl;

namespace VelriFen.CtrlRelCls
{
    /// <summary>
    /// TAB控件管理
    /// </summary>
    public class TabCtrlVisibleManager
    {
        //该hasttable保存的内容为 tabPage的Name,TabPageInfo.
        public Hashtable pageInfos = new Hashtable();
        //该hasttable保存的内容为 tabPage的Name,TabPageInfo.
        public Hashtable pageOrder = new Hashtable();
        //该hasttable保存的内容为 tabPage的text,TabPageInfo.
        public Hashtable pageInfosFromText = new Hashtable();
        //该hasttable保存的内容为 tabPage的Name,TabPageInfo.
        public Hashtable pageInfoFromName = new Hashtable();
        //控件页集合
        public List<TabControl> tabList;

        /// <summary>
        /// 注册一个tabControl控件
        /// </summary>
        /// <param name="tab"></param>
        public void AddTabCtrl(TabControl tab)
        {
            // Registering a control twice records its pages again, but every table keeps its first
            // entry, so the pages keep their first recorded positions.
            this.BakeupPages(tab);
            if (tabList == null)
                tabList = new List<TabControl>();
            if (!tabList.Contains(tab))
                tabList.Add(tab);
        }
        /// <summary>
        /// 一次注册多个tabctrl
        /// </summary>
        /// <param name="tabs"></param>
        public void AddTabCtrls(TabControl[] tabs)
        {
            foreach (TabControl tab in tabs)
            {
                AddTabCtrl(tab);
            }
        }
        /// <summary>
        /// 备份 tabs 里的所有 tabpage
        /// </summary>
        /// <param name="tab"></param>
        protected void BakeupPages(TabControl tab)
        {
            for (int i = 0; i < tab.TabPages.Count; i++)
            {
                TabPage page = tab.TabPages[i];
                // Each page is recorded with its control and its position i among the
                // tab.TabPages.Count pages present at registration.
                TabPageInfo pageInfo = new TabPageInfo(page, tab, i, tab.TabPages.Count);
                // A later page with an already recorded Name or text is not added, so lookups by
                // that key reach only the first page.
                if (!this.pageOrder.ContainsKey(page.Name))
                    this.pageOrder.Add(page.Name, pageInfo);
                // pageInfos starts with every registered page. Showing a hidden page removes its
                // entry, and hiding a shown page adds it back.
                if (!this.pageInfos.ContainsKey(pageInfo.name))
                    this.pageInfos.Add(pageInfo.name, pageInfo);
                if (!pageInfosFromText.ContainsKey(pageInfo.text))
                    //页面显示的text不允许有重复
                    this.pageInfosFromText.Add(pageInfo.text, pageInfo);
                if (!pageInfoFromName.ContainsKey(pageInfo.name))
                    this.pageInfoFromName.Add(pageInfo.name, pageInfo);
            }
        }
        /// <summary>
        /// 显示或者隐藏一个tabpage
        /// </summary>
        /// <param name="pageInfo"></param>
        /// <param name="bVisible"></param>
        protected void VisiblePageFromPageInfo(TabPageInfo pageInfo, Boolean bVisible)
        {
            if (pageInfo == null)
                return;
            if (bVisible)
            {
                // Only a page missing from its control is inserted, so showing an already visible
                // page changes nothing.
                if (!pageInfo.tabCtrl.TabPages.Contains(pageInfo.tabPage))
                {
                    this.pageInfos.Remove(pageInfo.name);
                    // With fewer pages present than the recorded index, the page is appended. For
                    // example, a page recorded at 4 with 3 pages shown lands at 3. Otherwise it is
                    // inserted at its index, so its final place depends on which earlier pages are
                    // shown.
                    if (pageInfo.tabCtrl.TabPages.Count <= pageInfo.viewIndex)
                        pageInfo.tabCtrl.TabPages.Add(pageInfo.tabPage);
                    else
                        pageInfo.tabCtrl.TabPages.Insert(pageInfo.viewIndex, pageInfo.tabPage);
                }
            }
            else
            {
                // Hiding only detaches the page from its control. The tables still reference it,
                // so it can be shown again.
                if (pageInfo.tabCtrl.TabPages.Contains(pageInfo.tabPage))
                {
                    pageInfo.tabCtrl.TabPages.Remove(pageInfo.tabPage);
                    if (!this.pageInfos.ContainsKey(pageInfo.name))
                        this.pageInfos.Add(pageInfo.name, pageInfo);
                }
            }
        }
        /// <summary>
        /// 窗体里出了tab控件里的page引用外，不要在通过其他方式直接引用page控件
        /// </summary>
        /// <param name="pageName"></param>
        /// <param name="bVisible"></param>
        public void VisiblePageFromName(String pageName, Boolean bVisible)
        {
            // Names not recorded at registration are ignored.
            if(pageInfoFromName.ContainsKey(pageName))
                this.VisiblePageFromPageInfo((TabPageInfo)this.pageInfoFromName[pageName], bVisible);
        }
        /// <summary>
        ///通过name批量显示或隐藏pageCtrl
        /// </summary>
        /// <param name="pageNames"></param>
        /// <param name="bVisible"></param>
        public void VisiblePageFromNames(String[] pageNames, Boolean bVisible)
        {
            foreach (String str in pageNames)
            {
                this.VisiblePageFromName(str, bVisible);
            }
        }
        /// <summary>
        /// 通过pageCtrl的text显示或隐藏对应pageCtrl。
        /// </summary>
        /// <param name="pageText"></param>
        /// <param name="bVisible"></param>
        public void VisiblePageFromText(String pageText, Boolean bVisible)
        {
            // Texts not recorded at registration are ignored.
            if (pageInfosFromText.ContainsKey(pageText))
                this.VisiblePageFromPageInfo((TabPageInfo)this.pageInfosFromText[pageText], bVisible);
        }

        /// <summary>
        /// 在线批量显示或隐藏pagectrl
        /// </summary>
        /// <param name="pageTexts"></param>
        /// <param name="bVisible"></param>
        public void VisiblePageFromTexts(String[] pageTexts, Boolean bVisible)
        {
            foreach (String str in pageTexts)
            {
                this.VisiblePageFromText(str, bVisible);
            }
        }
        /// <summary>
        /// pageCtrl显示或隐藏
        /// </summary>
        /// <param name="page"></param>
        /// <param name="bVisible"></param>
        public void VisibleFromPage(TabPage page, Boolean bVisible)
        {
            // Lookup is by the page's Name, so a different page object with the same Name acts on
            // the recorded page.
            if (pageOrder.ContainsKey(page.Name))
            {
                this.VisiblePageFromPageInfo((TabPageInfo)this.pageOrder[page.Name], bVisible);
            }
        }
        /// <summary>
        /// 批量pageCtrl显示或隐藏
        /// </summary>
        /// <param name="pages"></param>
        /// <param name="bVisible"></param>
        public void VisibleFromPages(TabPage[] pages, Boolean bVisible)
        {
            foreach (TabPage page in pages)
                this.VisibleFromPage(page, bVisible);
        }

        #region 按显示条件逐页显示或隐藏
        //有显示条件的页（按原来的位置排序）与当前页的序号
        protected List<TabPageInfo> viPages;
        /// <summary>
        /// -1 means no walk is in progress. NextPage pre-increments it, so its first call reads
        /// index 0.
        /// </summary>
        protected int viIdx = -1;
        //当前页的显示条件
        public TabPageViCode curViCode;

        /// <summary>
        /// 转到下一个配置了显示条件与读地址的页；走完一遍时返回false，下次从头开始
        /// </summary>
        public bool NextPage()
        {
            // The ordered list is built once per walk from pageOrder, sorted by recorded index. It
            // is dropped when the walk ends, so pages registered during a walk join the next walk.
            if (viPages == null)
                viPages = pageOrder.Values.Cast<TabPageInfo>().OrderBy(p => p.viewIndex).ToList();
            while (++viIdx < viPages.Count)
            {
                CtrlContent cCnt = new CtrlContent(new CtrlCfgInfoCls(viPages[viIdx].tabPage), null);
                // Pages with an empty view condition or without read-address content are skipped.
                if (cCnt.viCode != "" && cCnt.conReadMemCont != null)
                {
                    curViCode = new TabPageViCode(cCnt, viPages[viIdx].name);
                    return true;
                }
            }
            // Reset here so that the next call starts a new walk from the first page.
            viPages = null;
            viIdx = -1;
            return false;
        }

        public void ShowControl()
        {
            // Call this only after NextPage has returned true. Once a walk ends, viPages is null
            // and viIdx is -1.
            this.VisiblePageFromPageInfo(viPages[viIdx], true);
        }

        public void HideControl()
        {
            // Uses the same current page as ShowControl and has the same precondition.
            this.VisiblePageFromPageInfo(viPages[viIdx], false);
        }
        #endregion
    }
}
