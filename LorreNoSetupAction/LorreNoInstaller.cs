using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using Microsoft.Win32;

namespace LorreNoSetupAction
{
	[RunInstaller(true)]
	public class LorreNoInstaller : System.Configuration.Install.Installer
	{
	
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components;
		private String dir;
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			components=new System.ComponentModel.Container();
		}
		#endregion
		

	
		public LorreNoInstaller()
		{
			// 该调用是设计器所必需的。
			InitializeComponent();
		}

		
		public override void Install(IDictionary stateSaver)
		{
			// The standard installation runs first, so the bundled tool already exists when it is
			// started.
			base.Install(stateSaver);
			dir = Context.Parameters["targetdir"];
			// targetdir must end with a backslash, because "bin\\ConfigData.exe" is appended
			// directly. The argument is the install folder in quotes (Mono refuses an unfinished quote).
			System.Diagnostics.ProcessStartInfo startinfo = new System.Diagnostics.ProcessStartInfo(dir + "bin\\ConfigData.exe", "\""+dir+"\"");
			startinfo.UseShellExecute = false;
			startinfo.CreateNoWindow = false;
			startinfo.RedirectStandardOutput = true;
			using (System.Diagnostics.Process p=System.Diagnostics.Process.Start(startinfo))
			{
				// Installation blocks until the configuration tool exits; its output is read to the
				// end first, so a full pipe cannot stop the tool.
				p.StandardOutput.ReadToEnd();
				p.WaitForExit();
			}
		}

		public override void Uninstall (IDictionary savedState) 
		{
			// Uninstalling is refused with an exception when no saved install state exists.
			if (savedState == null)
			{
				throw new ApplicationException("Uninstall Fail!");
			}
			base.Uninstall(savedState);
		}
		private void WriteRegistryKey()
		{
			RegistryKey localMachine = Registry.LocalMachine;
			RegistryKey software = localMachine.OpenSubKey("SOFTWARE", true);
			RegistryKey targetLocation = software.CreateSubKey(@"Zalrotor\"+"G35-LOAD-GUI");
			// dir is set only by Install, so it is null unless Install has already run.
			targetLocation.SetValue("RootPath", dir);
		}
	}
}
