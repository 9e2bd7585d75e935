/*
 * Holds one serializable configuration: module type and path, a memo, dynamic data and an ordered
 * list of pages, each holding memory units. Pages is created lazily so callers never see null, and
 * SavePage appends to it. MemUnits builds a flat index of all units by GUID from the pages on
 * demand. Equals and MakeACopy both walk the pages in order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace VelriFen.LittleDB.MemDB
{
    [Serializable]
    public class ConfigFile : DbBase , IConfigBase
    {

        #region Protected fields

        protected List<MemPage> pages = null;
        protected Dictionary<string, MemUnit> memUnits = null;

        #endregion


        #region Protected methods

        protected override IDataItem CreateDataItem(string type)
        {
            // Each call gets a fresh GUID, so every created item has its own identity.
            DataItem item = new DataItem();
            item.DataGuid = Guid.NewGuid();
            item.DataType = type;

            return item;
        }

        #endregion

    #region Properties

        [XmlAttribute]
        public string ModuleType { get; set; }
        [XmlAttribute]
        public string ModulePath { get; set; }

        public List<MemPage> Pages
        {
            get
            {
                // Created on first read, so a config deserialized without pages still returns an
                // empty list.
                if (pages == null)
                {
                    pages = new List<MemPage>();
                }
                return pages;
            }

            set { pages = value; }
        }

        public string Memo { get; set; }
        public DynamicDataSer DynamicData { get; set; }

        // 页加到配置的末尾
        public void SavePage(MemPage page)
        {
            Pages.Add(page);
        }

        #endregion
        #region 构造函数
        public ConfigFile()
        {

        }
        #endregion

        #region Methods
        [XmlIgnore]
        public Dictionary<string, MemUnit> MemUnits
        {
            get
            {
                    // Rebuilt from Pages on every read, so units added through pages appear at
                    // once, and a value given to the setter is replaced on the next get. If two
                    // units share a GUID, the one met later wins. XmlIgnore keeps this derived
                    // index out of the XML.
                    memUnits = new Dictionary<string, MemUnit>();
                    foreach(MemPage page in Pages)
                    {
                        foreach(MemUnit unit in page.Units)
                        {
                            memUnits[unit.UnitGuid.ToString()] = unit;
                        }
                    }
                return memUnits;
            }
            set { memUnits = value; }
        }
        #endregion
        #region override object

        public override bool Equals(object obj)
        {
            ConfigFile file = obj as ConfigFile;
            if (file == null)
            {
                return false;
            }
            // Only pages are compared, in order. ModuleType, ModulePath, Memo and DynamicData do
            // not affect equality.
            if (file.Pages.Count != Pages.Count)
            {
                return false;
            }
            for (int i = 0; i < Pages.Count; i++)
            {
                if (!this.Pages[i].Equals(file.Pages[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Pages and units are rebuilt as new objects, and the dynamic data arrays are cloned for
        /// the copy. Each unit keeps its UnitGuid, so the copy's MemUnits has the same keys as the
        /// source.
        /// </summary>
        public override object MakeACopy()
        {
          
            DynamicDataSer dyna = this.DynamicData == null ? null : new DynamicDataSer();
            if (dyna != null)
            {
            // The null-conditional keeps a null array null in the copy instead of throwing.
            dyna.DynamicValue=(double[])this.DynamicData.DynamicValue?.Clone();
            dyna.DynamicValidate  =(byte[])this.DynamicData.DynamicValidate?.Clone();
            }
            
            ConfigFile config = new ConfigFile();
            config.DynamicData = dyna;
            config.ModulePath = this.ModulePath;
            config.ModuleType = this.ModuleType;
            config.Memo = this.Memo;
           
            config.ModuleType = this.ModuleType;
            config.ModulePath = this.ModulePath;

            foreach (MemPage page in Pages)
            {
                MemPage newPage = new MemPage();
                newPage.Name  = page.Name;
                // PageData is assigned as is, so the copy holds the same value as the source.
                // Units go through their own MakeACopy.
                newPage.PageData = page.PageData;
                foreach(MemUnit unit in page.Units)
                {
                    MemUnit newMemUnit = (MemUnit)unit.MakeACopy();
                    newPage.AddUnit(newMemUnit);
                }
                config.SavePage(newPage);
                
            }
            
            return config;
            
           
        }
        #endregion
    }
}
