/*
 * Builds one input per public MobileCfg field by reflection: a check box for a bool, otherwise a
 * labelled text box named after the field. GetCfgField and SetCfgField reach a setting by that
 * name. Once the message loop runs, StartWork logs on to the mail store and logs in to the
 * service. It then starts two timers: one polls the service at the delay the service returns, the
 * other runs each monitor once a minute. Saving reconnects the service, and closing logs it out.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using MAPI;
using MyForm;

namespace JaldaTra
{
	// The agent's main form: a field for each MobileCfg setting, the log, and the start of the
	// agent's work once its forms are up.
	public class MobileForm : Form
	{
		/// <summary>
		/// Set in the constructor; the static field helpers go through it, so they work only after
		/// the form is built.
		/// </summary>
		private static MobileForm form = null;
		public static ListBox lstLog = new ListBox();
		public DexService service = null;
		public ArrayList monitors = new ArrayList();
		private CreatedForm created = new CreatedForm();
		private Timer pollTimer = new Timer();
		private Timer monitorTimer = new Timer();

		[STAThread]
		static void Main()
		{
			Application.Run(new MobileForm());
		}

		public MobileForm()
		{
			form = this;
			Text = "JaldaTra";
			int y = 8;
			foreach (FieldInfo fi in typeof(MobileCfg).GetFields())
			{
				Control field = fi.FieldType == typeof(bool) ? (Control)new CheckBox() : new TextBox();
				field.Name = fi.Name;
				field.SetBounds(150, y, 200, 20);
				if (field is CheckBox)
					field.Text = fi.Name;
				else
					AddControl(new Label(), fi.Name, 8, y, 140);
				Controls.Add(field);
				// Only the AddressLists row gets the "..." picker button.
				if (fi.Name == "AddressLists")
					AddControl(new Button(), "...", 355, y, 30).Click += new EventHandler(CmdAddressListsClick);
				y += 24;
			}
			AddControl(new Button(), "Save", 150, y, 75).Click += new EventHandler(CmdSaveClick);
			lstLog.SetBounds(8, y + 30, 380, 150);
			Controls.Add(lstLog);
			ClientSize = new Size(396, y + 190);
			// Runs last, once every field control exists.
			CfgManager.Load();
		}
		private Control AddControl(Control c, string text, int x, int y, int width)
		{
			c.Text = text;
			// Height is left out of BoundsSpecified, so the control keeps its default height.
			c.SetBounds(x, y, width, 0, BoundsSpecified.Location | BoundsSpecified.Width);
			Controls.Add(c);
			return c;
		}

		public static object GetCfgField(string name)
		{
			Control field = form.Controls[name];
			// Returns a boxed bool for a check box, otherwise the text; name must match a field
			// created above.
			return field is CheckBox ? (object)((CheckBox)field).Checked : field.Text;
		}
		public static void SetCfgField(string name, object value)
		{
			Control field = form.Controls[name];
			if (field is CheckBox)
				((CheckBox)field).Checked = (bool)value;
			else
				field.Text = (string)value;
		}
		public static void Log(string text)
		{
			lstLog.Items.Add(DateTime.Now.ToString("HH:mm:ss ") + text);
		}

		// The CreatedForm's handle is made once the message loop runs, and says that all forms are up.
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			created.HandleCreated += new EventHandler(StartWork);
			// BeginInvoke queues CreateTrigger until the loop handles posted messages, after Load
			// has finished.
			BeginInvoke(new MethodInvoker(CreateTrigger));
		}
		private void CreateTrigger()
		{
			// Reading Handle creates it, which raises HandleCreated and so calls StartWork.
			IntPtr handle = created.Handle;
		}
		private void StartWork(object sender, EventArgs e)
		{
			try
			{
				// A failed mail logon is only logged; the service login, the flight monitor and
				// the timers still start.
				DexEmail.Logon();
			}
			catch (Exception ex)
			{
				Log(ex.Message);
			}
			DexAirlines.InitAirlines();
			service = new DexService(new DexComputer());
			service.Login();
			StartMonitors();
			pollTimer.Tick += new EventHandler(PollTick);
			pollTimer.Interval = 1000;
			pollTimer.Start();
			monitorTimer.Tick += new EventHandler(MonitorTick);
			monitorTimer.Interval = 60000;
			monitorTimer.Start();
		}
		private void PollTick(object sender, EventArgs e)
		{
			pollTimer.Stop();
			// The interval comes from Poll and is at least 1 s: a return of 0 gives 1000 ms, and
			// 60 gives 60000 ms. The timer is stopped while the interval changes.
			pollTimer.Interval = Math.Max(1, service.Poll()) * 1000;
			pollTimer.Start();
		}
		public void StartMonitors()
		{
			monitors.Clear();
			try
			{
				// Only the root folder's direct subfolders are checked, by exact name; each match
				// gets its own monitor.
				Folders fs = (Folders)((Folder)DexEmail.mapiSession.GetInfoStore(Win32.MV).RootFolder).Folders;
				for (int i = 1; i <= (int)fs.Count; i++)
					if (MobileCfg.NotifyFolder.Equals(((Folder)fs[i]).Name))
						monitors.Add(new FolderMonitor((Folder)fs[i]));
				if (MobileCfg.NotifyApps)
					monitors.Add(new AppMonitor());
			}
			catch (Exception ex)
			{
				Log(ex.Message);
			}
			// Added outside the try, so flights are watched even when the mail store fails.
			monitors.Add(new DexFlightMonitor());
		}
		private void MonitorTick(object sender, EventArgs e)
		{
			foreach (MonitorObject monitor in monitors)
			{
				// Each monitor has its own try, so one failure does not skip the rest.
				try
				{
					monitor.RunMonitor();
				}
				catch (Exception ex)
				{
					Log(ex.Message);
				}
			}
		}

		private void CmdSaveClick(object sender, EventArgs e)
		{
			CfgManager.Save();
			// The service is null until StartWork runs; logging in again picks up the saved
			// credentials and proxy.
			if (service != null)
			{
				service.Logout();
				service.Login();
			}
		}
		private void CmdAddressListsClick(object sender, EventArgs e)
		{
			AddressLists dlg = new AddressLists();
			string[] chosen = ((string)GetCfgField("AddressLists")).Split(',');
			MAPI.AddressLists lists = (MAPI.AddressLists)DexEmail.mapiSession.AddressLists(Win32.MV);
			for (int i = 1; i <= (int)lists.Count; i++)
			{
				string name = ((AddressList)lists[i]).Name;
				// A list starts checked when its exact name is among the comma-separated saved
				// names.
				dlg.Lst.Items.Add(name, Array.IndexOf(chosen, name) >= 0);
			}
			dlg.ShowDialog(this);
			// The setting is left unchanged when the dialog leaves selectedLists null.
			if (dlg.selectedLists != null)
				SetCfgField("AddressLists", dlg.selectedLists);
		}
		protected override void OnClosed(EventArgs e)
		{
			if (service != null)
				service.Logout();
			base.OnClosed(e);
		}
	}
}
