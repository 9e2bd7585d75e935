/*
 * Installs, uninstalls, starts, stops and queries Windows services through the .NET installer and
 * service-control classes, and runs a console command to capture its output. Install skips a name
 * that already exists; uninstall, start and stop skip a name that does not exist. Start and stop
 * then block until the service reaches Running or Stopped. GetServiceState is the one service call
 * with no existence check.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using System.Configuration.Install;
using System.ServiceProcess;
using Microsoft.Win32;
namespace VelriFen.Globals
{
	///<summary>
	///实现对Service的操作类，包含四个基本操作：
	///InstallService
	///UnInstallService
	///StartService
	///StopService函数，完成对运行环境中的服务的管理,通过实例化类提供对服务的分别操作。
	///</summary>
	public class ServiceOperator
	{
		///<summary>
		///安装服务，参数只是基本的，没有完全设计
		///</summary>
		///<param name="stateSaver">安装参数设置表，可以参考MSDN</param>
		///<param name="filepath">安装可执行文件的路径，包括路径和程序名</param>
		///<param name="serviceName">目标运行服务的名称</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void InstallService(IDictionary stateSaver, string filepath, string serviceName)
		{
			// serviceName is used only for this check. What gets installed comes from the
			// installers in the assembly at filepath.
			if (ServiceIsExisted(serviceName)) return;
			using (AssemblyInstaller installer = new AssemblyInstaller())
			{
				// Gives this installation its own install context.
				installer.UseNewContext = true;
				installer.Path = filepath;
				installer.Install(stateSaver);
				// Commit runs after Install and receives the same dictionary, so it sees the state
				// that Install saved into it.
				installer.Commit(stateSaver);
			}
		}
		///<summary>
		///卸载服务
		///</summary>
		///<param name="filepath">安装可执行文件的路径，包括路径和程序名</param>
		///<param name="serviceName">目标运行服务的名称</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void UnInstallService(string filepath, string serviceName)
		{
			if (!ServiceIsExisted(serviceName)) return;
			using (AssemblyInstaller installer = new AssemblyInstaller())
			{
				installer.UseNewContext = true;
				installer.Path = filepath;
				// No saved state is passed to the uninstall.
				installer.Uninstall(null);
			}
		}
		///<summary>
		///运行指定的命令
		///</summary>
		///<param name="command">命令，可以参考msdn</param>
		///<param name="args">命令的参数，可以参考msdn</param>
		///<returns>返回运行的结果</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public string RunCmd(string command, string args)
		{
			using (Process p = new Process())
			{
				p.StartInfo.FileName = command;
				p.StartInfo.Arguments = args;
				// Shell execute must be off for output redirection to work. Standard error is not
				// redirected, so only standard output is returned.
				p.StartInfo.UseShellExecute = false;
				p.StartInfo.RedirectStandardOutput = true;
				p.StartInfo.CreateNoWindow = true;
				p.Start();
				// Reading all output before WaitForExit keeps the child from blocking on a full
				// output pipe while the parent waits for it.
				string result = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return result;
			}
		}

		///<summary>
		///运行指定的命令
		///</summary>
		///<param name="command">命令，可以参考msdn</param>
		///<returns>返回运行的结果</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public string RunCmd(string command)
		{
			return RunCmd(command, string.Empty);
		}
		///<summary>
		///查询指定的服务是否存在
		///</summary>
		///<param name="serviceName">目标运行服务的名称</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool ServiceIsExisted(string serviceName)
		{
			foreach (ServiceController sc in ServiceController.GetServices())
			{
				// Exact, case-sensitive match on the short service name, not the display name.
				if (sc.ServiceName == serviceName) return true;
			}
			return false;
		}

		///<summary>
		///启动指定的服务
		///</summary>
		///<param name="serviceName">目标运行服务的名称</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void StartService(string serviceName)
		{
			if (!ServiceIsExisted(serviceName)) return;
			using (ServiceController sc = new ServiceController(serviceName))
			{
				// A service that is already running or starting is left alone.
				if (sc.Status != ServiceControllerStatus.Running && sc.Status != ServiceControllerStatus.StartPending)
				{
					sc.Start();
					// WaitForStatus without a timeout blocks until the service reports Running.
					sc.WaitForStatus(ServiceControllerStatus.Running);
				}
			}
		}
		///<summary>
		///返回指定的服务状态
		///</summary>
		///<param name="serviceName">目标运行服务的名称</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public string GetServiceState(string serviceName)
		{
			using (ServiceController sc = new ServiceController(serviceName))
			{
				// Reading Status for a name that has no service throws InvalidOperationException.
				return sc.Status.ToString();
			}
		}
		///<summary>
		///停止指定的服务
		///</summary>
		///<param name="serviceName">目标运行服务的名称</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void StopService(string serviceName)
		{
			if (!ServiceIsExisted(serviceName)) return;
			using (ServiceController sc = new ServiceController(serviceName))
			{
				// A service that cannot stop is left as it is, as is one that is already stopped.
				// Otherwise the call blocks until the service reports Stopped.
				if (sc.CanStop && sc.Status != ServiceControllerStatus.Stopped)
				{
					sc.Stop();
					sc.WaitForStatus(ServiceControllerStatus.Stopped);
				}
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ServiceOperator()
		{
		}
	}
}
