using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Reflection;
using System.Security.AccessControl;
using System.Threading;

namespace VelriFen.Globals {
  /// <summary>
  /// 為使用簡單 Name = Value 型式的設定檔而設計的類別
  /// 設定檔內以 Name = Value 指定, 以 ' 為註解
  /// </summary>
  public class SimpleCfgFile{
    /// <summary>
    /// Keys outside any [section]; Open replaces it. Keys enumerates this table, so every writer
    /// lists entries in its enumeration order, followed by the sections.
    /// </summary>
    protected NoSortHashtable htKeyValues = new NoSortHashtable();
    /// <summary>
    /// [section] 名稱 → 該段之 Name = Value 表, 依出現順序
    /// </summary>
    protected NoSortHashtable htSections = new NoSortHashtable();
    /// <summary>
    /// 資料庫連線, 由連線設定介面 (UCDCCLinkOption) 開啟並保存
    /// </summary>
    public dynamic dbo;
    protected string filePath;
    public bool bEncrypt;
    public bool BEncrypt
    {
      get { return bEncrypt; }
      set
      {
        if (value == true)
        {
          bEncrypt = true;
        }
        else
        {
          bEncrypt = false;
        }
      }
    }
    /// <summary>
    /// 建構 SimpleCfgFile 類別
    /// </summary>
    public SimpleCfgFile(bool bEncrypt)
    {
      this.bEncrypt = bEncrypt;
    }
    public SimpleCfgFile()
    {
    }
    /// <summary>
    /// 開啟指定的設定檔
    /// </summary>
    /// <param name="filePath"> 設定檔完整路徑檔名 </param>
    public virtual bool Open(string filePath, bool bEncrypt)
    {
      // The table is reset and FilePath is recorded before the existence check. A missing file
      // therefore leaves an empty table and returns false, and a later Flush creates the file at
      // that path.
      BEncrypt = bEncrypt;
      htKeyValues = new NoSortHashtable();
      htSections = new NoSortHashtable();
      this.filePath = filePath;
      if (!File.Exists(filePath))
      {
        return false;
      }
      else
      {
        string[] lines;
        if (bEncrypt)
        {
          // Decrypted text is split on '\n' only; a '\r' left at a line end is removed by the Trim
          // below.
          lines = SecurityCls.Decrypt(filePath).Split('\n');
        }
        else
        {
          lines = File.ReadAllLines(filePath);
        }
        if (this.htKeyValues != null) htKeyValues.Clear();
        else htKeyValues = new NoSortHashtable();
        // Lines before the first [section] header belong to no section.
        NoSortHashtable cur = htKeyValues;
        foreach (string line in lines) {
          //判斷是否註解
          string tmpline;
          // Everything from the first apostrophe on is a comment, so neither names nor values can
          // contain an apostrophe.
          if (line.IndexOf("'") > -1) {
            tmpline = line.Substring(0, line.IndexOf("'"));
          } else {
            tmpline = line;
          }
          tmpline = tmpline.Trim();
          if (tmpline.StartsWith("[") && tmpline.EndsWith("]")) {
            cur = Section(tmpline.Substring(1, tmpline.Length - 2).Trim());
            continue;
          }
          // After trimming, a line needs at least three characters and an '='. "a=b" is the
          // shortest kept line; "k=" is skipped, while "ab=" is kept with an empty value.
          if (tmpline.Length < 3) {
            continue;
          } else if (tmpline.IndexOf("=") == -1) {
            continue;
          }
          else {
            // Split at the first '=', so "k = a=b" gives name "k" and value "a=b". A repeated name
            // keeps the value from its last line.
            int idx = tmpline.IndexOf("=");
            string name = tmpline.Substring(0, idx).Trim(' ');
            string val = tmpline.Substring(idx + 1).Trim(' ');
            cur[name] = val;
          }
        }
        return true;
      }
      
    }
    public virtual void Save(string filePath, bool bEncrypt) {
      // Save adds to whatever the file already holds; it does not truncate it.
      StreamWriter sw = File.AppendText(filePath);
      if (bEncrypt == false)
      {
        foreach (string key in Keys)
        {
          sw.WriteLine(key + "=" + this[key]);
        }
        sw.Write(SectionLines());
        sw.Flush();
        sw.Close();
      }
      if (bEncrypt)
      {
        MemoryStream ms = new MemoryStream();
        StreamWriter sw_tmp = new StreamWriter(ms);
        foreach (string key in Keys)
        {
          sw_tmp.WriteLine(key + "=" + this[key]);
        }
        sw_tmp.Write(SectionLines());
        // The writer must be flushed before ToArray, or buffered lines are missing from the bytes
        // that get encrypted.
        sw_tmp.Flush();
        ArraySegment<Byte> encBytes = SecurityCls.Encrypt(ms.ToArray());

        BinaryWriter swb = new BinaryWriter(sw.BaseStream);
        // Only the first Count bytes of the returned array are written. Closing this writer also
        // closes the appended file stream.
        swb.Write(encBytes.Array, 0, encBytes.Count);
        swb.Flush();
        swb.Close();
      }
    }
    /// <summary>
    /// 設定設定檔內, 指定變數名稱(Name)變數值(Value)
    /// </summary>
    /// <param name="key"> 變數名稱 </param>
    /// <param name="value"> 變數值 </param>
    public void SetValue( string key, string value ) {
      this.htKeyValues[key] = value;
    }
    /// <summary>
    /// 取得指定變數名稱(Name)之變數值
    /// </summary>
    /// <param name="key"> 變數名稱 </param>
    /// <returns> 變數值 </returns>
    public string GetValue( string key ) {
      return (string)this.htKeyValues[key];
    }
    /// <summary>
    /// 以 Index 取出設定內容
    /// </summary>
    /// <param name="key"> 要讀取之變數名稱 </param>
    /// <returns> 指定變數名稱之變數值 </returns>
    public string this[string key] {
      get {
        return (string)this.htKeyValues[key];
      }
      set {
        this.htKeyValues[key] = value;
      }
    }
    /// <summary>
    /// 是否有指定的變數名稱
    /// </summary>
    /// <param name="key"> 變數名稱 </param>
    /// <returns> 本設定檔是否存在此變數名稱 </returns>
    public bool Contains( string key ) {
      return this.htKeyValues.Contains( key );
    }
    /// <summary>
    /// 將設定內容結存回原設定檔
    /// </summary>
    public virtual void Flush() {
      // Flush always replaces the file at FilePath with plain text lines, whatever BEncrypt is.
      StreamWriter sw = new StreamWriter(filePath, false);
      foreach (string key in Keys) {
        sw.WriteLine(key + "=" + this[key]);
      }
      sw.Write(SectionLines());
      sw.Flush();
      sw.Close();
    }
    // 取出所有變數名稱
    public System.Collections.ICollection Keys
    {
      get {
        return this.htKeyValues.Keys;
      }
    }
    public string FilePath
    {
      get { return filePath; }
      set { filePath = value; }
    }

    public void OverWrite(string filePath, bool bEncrypt)
    {
      // Both branches replace any existing file: plain text is written one call per key after
      // the file is emptied; the encrypted branch uses FileMode.Create.
      if (bEncrypt == false)
      {
        File.WriteAllText(filePath, "");
        foreach (string key in Keys)
        {
          File.AppendAllText(filePath, key + "=" + this[key] + Environment.NewLine);
        }
        File.AppendAllText(filePath, SectionLines());
      }
      else
      {
        MemoryStream ms = new MemoryStream();
        StreamWriter sw = new StreamWriter(ms);
        foreach (string key in Keys)
        {
          sw.WriteLine(key + "=" + this[key]);
        }
        sw.Write(SectionLines());
        sw.Flush();
        ArraySegment<Byte> encBytes = SecurityCls.Encrypt(ms.ToArray());
        FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
        BinaryWriter swb = new BinaryWriter(fs);
        swb.Write(encBytes.Array, 0, encBytes.Count);
        swb.Flush();
        swb.Close();
      }
    }

    public void OverWrite(SimpleCfgFile appCfg)
    {
      // Clearing first makes this an exact copy of appCfg. OverWriteJustCnt keeps keys that appCfg
      // lacks and overwrites only the shared ones.
      htKeyValues.Clear();
      htSections.Clear();
      OverWriteJustCnt(appCfg);
    }

    public void OverWriteJustCnt(SimpleCfgFile appCfg)
    {
      foreach(string key in appCfg.Keys){
        htKeyValues[key] = appCfg[key];
      }
      foreach (string sec in appCfg.htSections.Keys)
      {
        NoSortHashtable src = (NoSortHashtable)appCfg.htSections[sec];
        foreach (string key in src.Keys)
        {
          Section(sec)[key] = src[key];
        }
      }
    }

    public void OverWriteJustCnt(string filePath, bool bEncrypt)
    {
      SimpleCfgFile tmpVar = new SimpleCfgFile();
      // Open's result is not checked: a missing file gives an empty table, and nothing is copied.
      tmpVar.Open(filePath, bEncrypt);
      OverWriteJustCnt(tmpVar);
    }


    /// <summary>
    /// Collects dest's value for every key present in both whose values differ (ordinal string
    /// comparison), in each section as well. E.g. source {a=1,b=2} and dest {a=1,b=3,c=4} give
    /// {b=3}; keys found on only one side are ignored.
    /// </summary>
    public static SimpleCfgFile ExactChanges(SimpleCfgFile source, SimpleCfgFile dest)
    {
      SimpleCfgFile result = new SimpleCfgFile();
      foreach (string key in source.Keys)
      {
        if (dest.Contains(key) && source[key] != dest[key])
        {
          result[key] = dest[key];
        }
      }
      foreach (string sec in source.htSections.Keys)
      {
        NoSortHashtable src = (NoSortHashtable)source.htSections[sec];
        foreach (string key in src.Keys)
        {
          string val = dest.ReadString(sec, key, null);
          if (val != null && (string)src[key] != val)
          {
            result.Section(sec)[key] = val;
          }
        }
      }
      return result;
    }

    public SimpleCfgFile MakeACopy()
    {
      SimpleCfgFile result = new SimpleCfgFile();
      foreach (string key in Keys)
      {
        result[key] = htKeyValues[key].ToString();
      }
      result.OverWriteJustCnt(this);
      return result;
    }

    /// <summary>
    /// 讀取指定段落 [section] 內之變數值, 段落或變數不存在時傳回 def
    /// </summary>
    public string ReadString(string section, string key, string def)
    {
      NoSortHashtable sec = (NoSortHashtable)htSections[section];
      return sec != null && sec.ContainsKey(key) ? (string)sec[key] : def;
    }

    /// <summary>
    /// 取得無段落之變數值, 不存在時傳回 def
    /// </summary>
    public string this[string key, string def]
    {
      get { return Contains(key) ? this[key] : def; }
    }

    // 無段落之變數表
    public NoSortHashtable SectionKeyValueList
    {
      get { return htKeyValues; }
    }

    // 設定檔路徑, 未指定時為 ""
    public string CfgFilePath
    {
      get { return filePath ?? ""; }
    }

    public void SaveToFile()
    {
      Flush();
    }

    protected NoSortHashtable Section(string name)
    {
      if (!htSections.ContainsKey(name))
      {
        htSections[name] = new NoSortHashtable();
      }
      return (NoSortHashtable)htSections[name];
    }

    // 各段落以 [section] 及其 Name=Value 行寫出
    protected string SectionLines()
    {
      StringBuilder sb = new StringBuilder();
      foreach (string sec in htSections.Keys)
      {
        sb.AppendLine("[" + sec + "]");
        NoSortHashtable ht = (NoSortHashtable)htSections[sec];
        foreach (string key in ht.Keys)
        {
          sb.AppendLine(key + "=" + ht[key]);
        }
      }
      return sb.ToString();
    }

  }

  /// <summary>
  /// 抽象語言環境類(Culture Resolver)，
  /// 此類別將透過 Resource Manager 類別直接取得語言字串。
  /// 語言資源(*.resx)檔及其編譯之衛星組件動態連結庫(*.dll)，
  /// 其放置路徑格式，亦需遵循 .Net Framework 預設格式。
  /// </summary>
  public class ResourceCulture {
    private System.Resources.ResourceManager rm;

    //設定欲使用之語言環境
    public virtual void SetCurrentCulture(string resPath, string cultureName) {
      //設定 Resource Manager 物件 rm 之設定檔路徑(BaseName)
      rm = new System.Resources.ResourceManager(resPath, System.Reflection.Assembly.LoadFile(
      Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "bin", resPath + ".dll")));

      //指定使用之語言(according culture name)
      System.Globalization.CultureInfo myCulture = new System.Globalization.CultureInfo(cultureName);
      // Culture is set on the calling thread only, for both formatting and UI. The satellite
      // assembly is loaded from <BaseDirectory>/bin/<resPath>.dll, so resPath is both the file
      // name and the resource base name.
      System.Threading.Thread.CurrentThread.CurrentCulture = myCulture;
      System.Threading.Thread.CurrentThread.CurrentUICulture = myCulture;
    }

    //透過語言設定代碼識別(Key)、指定編號(id)，取得語言資源字串內容
    public virtual string GetString(string id) {
      // Any exception, including use before SetCurrentCulture, yields "N/A". A missing id makes
      // ResourceManager return null instead.
      try {
        return rm.GetString(id);
      } catch (Exception) {
        return "N/A";
      }
    }

    public virtual string CurCultureName
    {
      // Reads the current thread, so it reflects SetCurrentCulture only on the thread that called
      // it.
      get { return System.Threading.Thread.CurrentThread.CurrentUICulture.ToString(); }
    }

    /// <summary>
    /// 取得字串之語言內容, 無對應內容時傳回原字串
    /// </summary>
    public virtual string Parse(string str)
    {
      string s = GetString(str);
      return string.IsNullOrEmpty(s) || s == "N/A" ? str : s;
    }

    /// <summary>
    /// 依控件關聯表 dic 中 language 之表 (控件名稱 → 文字), 設定 control 及其子控件與 form 之文字
    /// </summary>
    public static void MatchCulture(System.Collections.Hashtable dic, string language, Control control, Form form)
    {
      System.Collections.Hashtable tb = dic == null ? null : dic[language] as System.Collections.Hashtable;
      if (tb == null) return;
      if (form != null && tb.ContainsKey(form.Name)) form.Text = (string)tb[form.Name];
      if (control == null) return;
      if (tb.ContainsKey(control.Name)) control.Text = (string)tb[control.Name];
      foreach (Control c in control.Controls)
      {
        MatchCulture(dic, language, c, null);
      }
    }

  }
  
}
