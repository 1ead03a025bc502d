/*
 * Registers the service as QSRKitchenService. It runs as LocalSystem, starts automatically, and
 * depends on MSMQ, so the service controller starts MSMQ before it.
 */
using System.ServiceProcess;
using System.ComponentModel;
using System.Configuration.Install;

namespace RENROTEC.QSRKitchenService
{
	[RunInstaller(true)]
	public class ProjectInstaller : Installer
	{
		private IContainer components = null;
		private ServiceProcessInstaller ProcessInstaller;
		private ServiceInstaller Installer;

		public ProjectInstaller()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.ProcessInstaller = new ServiceProcessInstaller();
			this.Installer = new ServiceInstaller();
			// 
			// ProcessInstaller
			// 
			this.ProcessInstaller.Account = ServiceAccount.LocalSystem;
			this.ProcessInstaller.Password = null;
			this.ProcessInstaller.Username = null;
			// 
			// Installer
			// 
			this.Installer.Description = "QSR Kitchen Service for RENROTEC";
			this.Installer.DisplayName = "QSRKitchenService";
			this.Installer.ServiceName = "QSRKitchenService";
			this.Installer.ServicesDependedOn = new string[] {
					"MSMQ"};
			this.Installer.StartType = ServiceStartMode.Automatic;
			// 
			// ProjectInstaller
			// 
			this.Installers.AddRange(new System.Configuration.Install.Installer[] {
					this.ProcessInstaller,
					this.Installer});

		}
	}
}
