using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Security;
using Microsoft.Win32;
using System.Xml;


namespace JaldaTra
{	
	// This class holds all required serializable fields.  It is saved and reloaded at
	// run time in an xml file.  Each one of these fields will appear in the xml file.
	// Upon loading, each one of these fields is pulled out with reflection for automatic
	// loading and saving.  New fields are automatically saved.
	// Of course, a new field won't have any affect unless it is checked by the code.
	public class MobileCfg
	{
		public static string ServiceUserName = "";
		public static string ServicePassword = "";

		public static string ProxyUrl = "";
		public static string ProxyUserName = "";
		public static string ProxyPassword = "";
		public static string ProxyDomain = "";
		
		public static bool FileAccess = true;
		public static bool EmailAccess = true;
		public static bool CommandLineAccess = true;
		public static bool ManualProxy = false;

		// HTML Manager
		public static bool NotifyApps = true;

		// Desktop configuration
		public static string Profile = "Outlook";
		public static string AddressLists = "Contacts";
		public static string MobileAddress = "";
		// new fields should go here and be in the .cfg file and
		// save/recover automatically.
		public static string NotifyFolder = "Inbox";
		public static string NotifyAt = "20";
		// The flight-status site that DexAirlines and DexFlightInfo read.
		public static string FlightSite = "http://www.flytecomm.com/cgi-bin/trackflight";
	}

	public class CfgManager {
		public static bool Loaded = false;
		public static bool Saved = false;

		// This method saves all fields from MobileCfg with reflection.  This 
		// automatically saves new field members as they are added.
		public static void Save() {
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateElement("configuration"));
			Type cfgType = Type.GetType("JaldaTra.MobileCfg",true,false);
			FieldInfo[] cfgFields = cfgType.GetFields();
			foreach (FieldInfo fi in cfgFields) {
				fi.SetValue(null,MobileForm.GetCfgField(fi.Name));
				doc.DocumentElement.SetAttribute(fi.Name,fi.GetValue(null).ToString());
			}
			doc.Save(Application.ExecutablePath+".cfg");
		}

		// This method supports automatic loading through the static fields and a 
		// variety of special types.  By using reflection and requiring that each new
		// field be placed in the MobileCfg class, we avoid having to hard code 
		// anything when we add new fields.
		public static void Load() {
			// Reference the strongly typed data storage class with reflection
			Type cfgType = Type.GetType("JaldaTra.MobileCfg",true,false);
			FieldInfo[] cfgFields = cfgType.GetFields();

			// Loop across all of the fields in the class and translate them from their
			// serialized info to variables that can be ued by the forms.
			foreach (FieldInfo fi in cfgFields) {
				if (fi.FieldType == MobileCfg.CommandLineAccess.GetType())
					MobileForm.SetCfgField(fi.Name,(bool)fi.GetValue(null));
				else
					MobileForm.SetCfgField(fi.Name,(string)fi.GetValue(null));
			}

			// If the file doesn't exist, then we can't load.  We exit gracefully
			// and the program uses the defaults that we have explicitly coded into the
			// MobileCfg class as initial static field values.
			if (!File.Exists(Application.ExecutablePath+".cfg")) {
				Loaded = false;
				return;
			}

			// Grab our xml file data
			XmlDocument doc = new XmlDocument();
			doc.Load(Application.ExecutablePath+".cfg");
			// Loop through all of our fields and load up their stored values
			foreach (FieldInfo fi in cfgFields) {
				if (!doc.DocumentElement.HasAttribute(fi.Name))
					continue;
				string strVal=doc.DocumentElement.GetAttribute(fi.Name);
				if (strVal=="True" || strVal == "False") {
					// A special check for booleans since they have to be turned into actual
					// bool types from the string values in the xml file.
					fi.SetValue(null,(strVal=="True"));
					MobileForm.SetCfgField(fi.Name,(bool)fi.GetValue(null));
				} else {
					// Since most fields are strings, assign those directly
					try {
						fi.SetValue(null,strVal);
						MobileForm.SetCfgField(fi.Name,(string)fi.GetValue(null));
					}
					catch {}
				}
			}

			Loaded = true;
		}
	}
	/// <summary>
	/// Summary description for AddressLists.
	/// </summary>
	public class AddressLists : Form
	{
		private Button cmdOk;
		private CheckedListBox lstAddressLists;
		private Button cmdCancel;
		public string delimiter = ",";
		public string selectedLists = null;

		public AddressLists()
		{
			InitializeComponent();
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cmdCancel = new System.Windows.Forms.Button();
			this.lstAddressLists = new System.Windows.Forms.CheckedListBox();
			this.cmdOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// cmdCancel
			// 
			this.cmdCancel.Location = new System.Drawing.Point(112, 136);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.TabIndex = 2;
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.CmdCancelClick);
			// 
			// lstAddressLists
			// 
			this.lstAddressLists.Location = new System.Drawing.Point(8, 8);
			this.lstAddressLists.Name = "lstAddressLists";
			this.lstAddressLists.Size = new System.Drawing.Size(272, 124);
			this.lstAddressLists.TabIndex = 0;
			// 
			// cmdOk
			// 
			this.cmdOk.Location = new System.Drawing.Point(200, 136);
			this.cmdOk.Name = "cmdOk";
			this.cmdOk.TabIndex = 1;
			this.cmdOk.Text = "Ok";
			this.cmdOk.Click += new System.EventHandler(this.CmdOkClick);
			// 
			// AddressLists
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 162);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOk);
			this.Controls.Add(this.lstAddressLists);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Name = "frmAddressLists";
			this.Text = "Select Address Lists";
			this.ResumeLayout(false);

		}
		#endregion

		private void CmdOkClick(object sender, System.EventArgs e)
		{
			selectedLists = "";
			for (int i=0;i<lstAddressLists.CheckedIndices.Count;i++) {
				selectedLists+=lstAddressLists.Items[lstAddressLists.CheckedIndices[i]]+delimiter;
			}
			Hide();
		}

		public CheckedListBox Lst {
			get { return lstAddressLists; }
		}


		private void CmdCancelClick(object sender, System.EventArgs e)
		{
			Hide();
		}
	
	}

	// This flight object refreshes flight status on items in the flight monitor list.  It
	// is only used by the desktop agent, since the phone agent is actively monitoring flights
	// with interactive query response.
	class DexFlightMonitor : MonitorObject {
		int scans = 0;

		// Check one time for info.
		public DexFlightMonitor() {
			// Grab all the available information.
			ScanDfi(false);
		}

		// Refreshes every monitored flight.  When notify is set and a mobile address is
		// configured, an email is sent for each flight whose status changed.
		public void ScanDfi(bool notify) {
			lock (DexFlights.monitoredFlights) 
			{
				string oldStatus;
				foreach (DexFlightInfo dfi in DexFlights.monitoredFlights.Values) 
				{
					oldStatus=dfi.status;
					dfi.GetFlightInfo();
					if (oldStatus!=dfi.status) {
						if ((notify) && (MobileCfg.MobileAddress!=""))
							DexEmail.SendEmail(MobileCfg.MobileAddress,dfi.airline+dfi.flightNum,"status update:"+dfi.status);
					}
				}
			}
		}

		// At this point we have no support to classify monitors, so this one scans every third 
		// monitoring pass and notifies on any change.
		public override void RunMonitor() {
			scans++;
			if ((scans%3)==0) ScanDfi(true);
		}
	}
}
