/*
 * Bundles one application's shared services into a single object that can be passed around. These
 * are string resources, the config file, the UI message dispatcher, the log, a general controller,
 * the UI binder, the main form, the validation manager and a variable dictionary. Every property
 * is a virtual pass-through to its protected field with no checks, so subclasses can override any
 * accessor.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using AppCommonClassLibrary.AppCommonClass;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.UIValidate;
using VelriFen.LittleDB;
namespace VelriFen.ControllerFrame.WorkEnvironment
{
	///<summary>
	///实现一个应用程序的工作环境包装，便于访问
	///</summary>
	public class CWorkEnvironment
	{
		protected CusStrResourceCulture strRes;
		protected SimpleCfgFile appCfg;
		protected MsgDispatcher uiMsgInPipe;
		protected LogFileWraper logWraper;
		protected ControllerBase generalRefCon;
		protected UIControllerBinderBase uiControllerBinder;
		protected Form mFrm;
		protected ValidateProcessMan uiValidateMan;
		/// <summary>
		/// Vars starts null. A dictionary must be assigned before entries are added.
		/// </summary>
		protected Dictionary<string, object> vars;
		/// <summary>
		/// 运行状态（地址版本的取值等）
		/// </summary>
		public CWorkState state = new CWorkState();
		public virtual CusStrResourceCulture StrRes
		{
			get
			{

				return this.strRes;
			}
			set
			{

				this.strRes = value;
			}
		}
		public virtual SimpleCfgFile AppCfg
		{

			get
			{

				return this.appCfg;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this.appCfg = value;
			}

		}
		public virtual MsgDispatcher UIMsgInPipe
		{
			get
			{

				return this.uiMsgInPipe;
			}
			set
			{

				this.uiMsgInPipe = value;
			}
		}
		public virtual LogFileWraper LogWraper
		{
			get
			{

				return this.logWraper;
			}
			set
			{

				this.logWraper = value;
			}
		}
		public virtual ControllerBase GeneralRefCon
		{

			get
			{

				return this.generalRefCon;
			}
			set
			{

				this.generalRefCon = value;
			}
		}
		public virtual UIControllerBinderBase UIControllerBinder
		{

			get
			{

				return this.uiControllerBinder;
			}
			set
			{

				this.uiControllerBinder = value;
			}
		}
		public virtual System.Windows.Forms.Form MFrm
		{

			get
			{

				return this.mFrm;
			}
			set
			{

				this.mFrm = value;
			}
		}
		public virtual ValidateProcessMan UIValidateMan
		{
			get
			{

				return this.uiValidateMan;
			}
			set
			{

				this.uiValidateMan = value;
			}
		}
		public virtual Dictionary<string, object> Vars
		{
			get
			{

				return vars;
			}
			set
			{

				vars = value;
			}
		}
		/// <summary>
		/// Creates nothing but the state object, so a fresh environment has every service null
		/// until it is set.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CWorkEnvironment()
		{
		}
	}

}
