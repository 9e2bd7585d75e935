/*
 * Starts the program. Main builds the window with Setup; if setup fails it shows the message and
 * exits, otherwise it runs the form and always calls Stop afterwards. Setup reads the settings,
 * picks a culture, and fills the shared environment and register memory. It then loads the UI
 * definitions, creates and binds the controllers, makes each control show its register value, and
 * starts the controller link last. Order matters: memory and the UI dictionary must exist before
 * controllers initialise and bind. The link is stored in mems under "Link" so that Stop can find
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using VelriFen.ControllerFrame.UIValidate;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.Globals;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.ModbusBus;
using CommManager.Controllers;
using CommManager.Controllers.LXC7xxx;
using CommManager.CusCls.LXC;
using CommManager.CusCls.LXCNLooper;
using CommManager.Frms;

namespace CommManager
{
    public static class Program
    {
        // 程序目录下的数据文件
        public const string AppCfgFile = "AppCfg.ini";
        /// <summary>
        /// If this file is missing, Setup throws and Main shows the message.
        /// </summary>
        public const string RegCfgFile = "LXC7xxx.cfg";
        public const string UIDefDir = "ControlUISent";
        public const string StrResDir = "Res";

        // 设置LanguageSet（语言选择窗体FrmLanChoice所写）对应的区域名，auto为本机的界面语言
        static readonly Dictionary<string, string> cultures = new Dictionary<string, string>
        {
            { "CHS", "zh-CN" }, { "CHT", "zh-TW" }, { "JPN", "ja-JP" }, { "KOR", "ko-KR" }, { "ENG", "en-US" }
        };

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // This must run before any window is created.
            Application.SetCompatibleTextRenderingDefault(false);
            FrmMain form;
            try
            {
                // Failures anywhere in Setup end up here; the message is shown and the program
                // returns without running the form.
                form = Setup(AppDomain.CurrentDomain.BaseDirectory);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "CommManager");
                return;
            }
            try
            {
                Application.Run(form);
            }
            finally
            {
                // The finally block runs Stop even when Run throws.
                Stop(form);
            }
        }

        /// <summary>
        /// 按dir下的数据文件建起设置、字符串表、日志、验证、环境、寄存器内存、UI定义、主窗体及其控制器，
        /// 绑定控件并让它们显示寄存器的值；返回未显示的主窗体
        /// </summary>
        public static FrmMain Setup(string dir)
        {
            SimpleCfgFile appCfg = new SimpleCfgFile();
            if (!appCfg.Open(Path.Combine(dir, AppCfgFile), false))
            {
                // Without the settings file, nothing else can be configured, so setup is
                // abandoned.
                throw new FileNotFoundException("Settings file not found: " + appCfg.FilePath, appCfg.FilePath);
            }
            string lan = appCfg["LanguageSet", "auto"], culture;
            // Any LanguageSet not in the table, including "auto", uses this machine's UI culture,
            // and uses en-US when Res has no file for it. For example, JPN gives ja-JP; auto on a
            // fr-FR machine without Res/fr-FR.xml gives en-US.
            if (!cultures.TryGetValue(lan, out culture))
            {
                culture = CultureInfo.CurrentUICulture.Name;
                if (!File.Exists(Path.Combine(dir, StrResDir, culture + ".xml")))
                {
                    culture = "en-US";
                }
            }
            CusStrResourceCulture strRes = new CusStrResourceCulture();
            strRes.SetCurrentCulture(Path.Combine(dir, StrResDir, culture + ".xml"), culture);
            LogFileWraper log = new LogFileWraper { AppCfgFile = appCfg };
            log.InitialEnvironment();
            ValidateProcessMan vman = new ValidateProcessMan();

            // env is the shared instance from CWorkEnvRef, so code reading CWorkEnvRef.env sees
            // everything set here.
            CWorkEnvironment env = CWorkEnvRef.env;
            env.AppCfg = appCfg;
            env.StrRes = strRes;
            env.LogWraper = log;
            env.UIValidateMan = vman;
            env.Vars = new Dictionary<string, object>();

            // 寄存器内存：按寄存器定义文件建各内存块并装入其中的值
            ConfigFile cfg = new ConfigFile();
            if (!cfg.Open(Path.Combine(dir, RegCfgFile), false))
            {
                throw new FileNotFoundException("Register definition file not found: " + RegCfgFile, RegCfgFile);
            }
            ConfigFileManager.Current = cfg;
            // The blocks are built from the definitions first, and only then filled by Cfg2Mem,
            // because it writes into blocks that must already exist.
            MemsManager mems = MemAndCfgFileInteract.ExactMemsDependingCfg(cfg, new MemsManager());
            MemAndCfgFileInteract.Cfg2Mem(cfg, mems);
            // This entry is removed again in Stop.
            ValidateProcessMan.GetInstance().container[mems] = vman;

            UICntDic uiDic = new UICntDic();
            uiDic.LoadStaticDataFromDir(Path.Combine(dir, UIDefDir), false);
            // This global dictionary is what InfoDics falls back to when a control has no
            // registered table.
            UICntDicRef.Dic = uiDic;

            MainForm main = new MainForm { ID = "MainForm", Mems = mems, env = env };
            main.SetMem("Log", log);
            main.SetMem("uiValidateMan", vman);
            main.SetMem("StrRes", strRes);
            ControllersManager conMan = new ControllersManager();
            // These are shared objects that controllers fetch from mems by name.
            mems.SetMem("MainForm", main);
            mems.SetMem("CurrentEnv", env);
            mems.SetMem("ConMan", conMan);
            mems.SetMem("UIDic", uiDic);
            mems.SetMem("StrRes", strRes);
            mems.SetMem("AppCfg", appCfg);

            FrmMain form = new FrmMain { Mems = mems, env = env };
            env.MFrm = form;
            mems.mainForm = form;

            UICntEleParser psr = new UICntEleParser { StrRes = strRes };
            // The IDs are how conMan["co"] and conMan["bus"] find controllers below. Each
            // controller gets memory, environment and parser before Initial, and is added to the
            // manager only after it initialises.
            foreach (ControllerBase c in new ControllerBase[] {
                new ComboBoxCon { ID = "cmb" }, new RadioBtnCon { ID = "rdo" }, new VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon { ID = "lbl" },
                new updownDynamicAddrFmt { ID = "updown" }, new CoordinateCon { ID = "co" }, new ModbusBusCon { ID = "bus" } })
            {
                c.Mems = mems;
                c.env = env;
                c.UIElePsr = psr;
                c.Initial();
                conMan.Add(c);
            }
            UIControllerBinderBase binder = new UIControllerBinderBase { ConMan = conMan, UIDic = uiDic };
            env.UIControllerBinder = binder;
            // The loop below goes through mems.dicUIRef once this binding is done.
            binder.UpdateCtrlDic(form);

            // 各控件显示所绑定寄存器的值
            foreach (KeyValuePair<object, Hashtable> kv in new List<KeyValuePair<object, Hashtable>>(mems.dicUIRef))
            {
                foreach (ControllerBase c in conMan.Controllers(kv.Key))
                {
                    // The cast assumes every key in dicUIRef is a Control.
                    c.TryLoadControlCfgDataEach((Control)kv.Key);
                }
                // An entry without "memAddress" sends null here.
                main.SendMemChangeMsg(kv.Value["memAddress"] as MemAddress);
            }

            // 与控制器的链接（设置的LinkModel：串口或数据中心），其上的总线工作流按LoopTime读寄存器、写回修改
            LinkModelOftenLogic link = new LinkModelOftenLogic();
            link.LoadFromAppCfg(appCfg, strRes);
            // The cast relies on the "co" controller created above; a missing ID would give null
            // and fail on the next line.
            CoordinateCon co = (CoordinateCon)conMan["co"];
            co.LinkModel = link.LinkModel;
            co.LinkModelOftenLogic = link;
            mems.SetMem("Link", link);
            // Started last, so bus traffic begins only after the controls show their loaded
            // values.
            link.Start(mems, (ModbusBusCon)conMan["bus"], new LoopTimePitcher { AppCfg = appCfg });
            return form;
        }

        /// <summary>
        /// 退出时停下与控制器的链接，解开Setup所绑定的控件与登记
        /// </summary>
        public static void Stop(FrmMain form)
        {
            ((LinkModelOftenLogic)form.Mems.GetMem("Link")).Stop();
            // Runs after the link is stopped, so the bus no longer updates controls while they are
            // unbound and disposed.
            form.env.UIControllerBinder.RemoveObjFromControllers(form);
            ValidateProcessMan.GetInstance().container.Remove(form.Mems);
            form.Dispose();
        }
    }
}
