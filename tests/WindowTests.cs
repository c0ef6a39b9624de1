/*
 * The settings form is built without being shown and with NotifyApps off, and its buttons are
 * pressed by calling their click handlers directly. The tests cover saving settings to the .cfg
 * file next to the executable and reloading them, choosing address lists in a dialog, and the
 * monitors. The monitors are run by hand one pass at a time through RunMonitors, which FlightTests
 * also uses.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JaldaTra;
using Xunit;

namespace Tests
{
	public class WindowTests : AgentTest
	{
		MobileForm form;

		public WindowTests()
		{
			MobileCfg.NotifyApps = false;
			form = new MobileForm();
		}
		// The form is not shown, so a click goes straight to the button's OnClick.
		void Click(string button)
		{
			// OnClick is protected, so it is reached through reflection; Single throws unless
			// exactly one button has that text.
			typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(form.Controls.OfType<Button>().Single(b => b.Text == button), new object[] {EventArgs.Empty});
		}
		internal static void RunMonitors(MobileForm form)
		{
			// One call runs every monitor once, which counts as one pass.
			foreach (MonitorObject monitor in form.monitors)
				monitor.RunMonitor();
		}

		[Fact]
		public void SettingsTypedIntoTheWindowAreSavedAndLoadedAtTheNextStart()
		{
			string cfg = Application.ExecutablePath + ".cfg";
			try
			{
				form.Controls["MobileAddress"].Text = "phone@example.com";
				((CheckBox)form.Controls["NotifyApps"]).Checked = true;
				Click("Save");
				MobileCfg.MobileAddress = "";
				MobileCfg.NotifyApps = false;
				// With NotifyFolder taken out of the saved file, the test checks that the value
				// still reads as Inbox after the reload.
				File.WriteAllText(cfg, File.ReadAllText(cfg).Replace("NotifyFolder=\"Inbox\"", ""));
				form = new MobileForm();
				Assert.Equal("Inbox", MobileCfg.NotifyFolder);
				Assert.Equal("phone@example.com", MobileCfg.MobileAddress);
				Assert.True(MobileCfg.NotifyApps);
				Assert.True(((CheckBox)form.Controls["NotifyApps"]).Checked);
				Assert.Contains("MobileAddress=\"phone@example.com\"", File.ReadAllText(cfg));
			}
			finally
			{
				// The file is deleted even when an assertion fails, so later tests never load
				// these settings.
				File.Delete(cfg);
			}
		}

		[Fact]
		public void ChoosesAddressListsInTheDialog()
		{
			File.WriteAllText(Path.Combine(store, "Work.adr"), "Frank <frank@example.com>\n");
			// Click does not return until the dialog closes, so the dialog is checked and answered
			// from Application.Idle while it is open.
			Application.Idle += new EventHandler(CheckWork);
			Click("...");
			Application.Idle -= new EventHandler(CheckWork);
			Assert.Equal("Contacts,Work,", form.Controls["AddressLists"].Text);
		}
		void CheckWork(object sender, EventArgs e)
		{
			AddressLists dialog = Application.OpenForms.OfType<AddressLists>().FirstOrDefault(f => f.Visible);
			// Idle also fires while no dialog is visible yet, so the handler waits until one
			// appears.
			if (dialog == null)
				return;
			Assert.Equal(new object[] {"Contacts", "Work"}, dialog.Lst.Items.Cast<object>().ToArray());
			Assert.Equal(new object[] {"Contacts"}, dialog.Lst.CheckedItems.Cast<object>().ToArray());
			// Index 1 is Work, which follows Contacts in the list.
			dialog.Lst.SetItemChecked(1, true);
			((Button)dialog.Controls["cmdOk"]).PerformClick();
		}

		[Fact]
		public void ANewUnreadMessageInTheWatchedFolderIsMailedOnce()
		{
			form.StartMonitors();
			NewMail("Inbox", "new", "From: Dan <dan@example.com>|Subject: arrived|Unread: yes", "hello");
			RunMonitors(form);
			// The second pass must not send the same message again.
			RunMonitors(form);
			string mail = Mails("Sent Items").Single();
			Assert.Contains("To: me@example.com <me@example.com>; \nSubject: arrived\n", mail);
			Assert.Contains("hello", mail);
		}

		[Fact]
		public void AnAppointmentIsMailedNotifyAtMinutesBeforeItStartsOnce()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			// Day-first dates make the agent read the day before the month; the old culture is set
			// back at the end.
			CultureInfo.CurrentCulture = new CultureInfo("en-GB");		// day first
			// The sample calendar entry is removed, so only "Soon" can cause a reminder.
			File.Delete(Path.Combine(store, "Calendar", "1.msg"));
			NewMail("Calendar", "soon", "Subject: Soon|Type: IPM.Appointment|Start: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "|End: 23:59");
			MobileCfg.NotifyApps = true;
			// At -60 the reminder would fall an hour after the start, which has not come yet; at
			// 20 a start of now falls inside the window, so the next pass mails it and the one
			// after sends nothing more.
			MobileCfg.NotifyAt = "-60";
			form.StartMonitors();
			RunMonitors(form);
			Assert.False(Directory.Exists(Path.Combine(store, "Sent Items")));
			MobileCfg.NotifyAt = "20";
			RunMonitors(form);
			RunMonitors(form);
			string mail = Mails("Sent Items").Single();
			Assert.Contains("Subject: appointment reminder\n", mail);
			Assert.EndsWith(" Soon", mail);
			CultureInfo.CurrentCulture = culture;
		}
	}
}
