/*
 * These tests walk the agent's page tree from the main menu: moving down and back, splitting long
 * lists and texts into pages, find results, a tapped item that has gone, refresh, and a command
 * that fails. Extra messages are added to the copied store with NewMail.
 */
using System;
using System.Linq;
using JaldaTra;
using Xunit;

namespace Tests
{
	public class PageTests : AgentTest
	{
		[Fact]
		public void TapsDownAndBackUpThePageTree()
		{
			Assert.Equal("Computer", page.name);
			// The top mail folder is named after the store's own folder, which is the temp folder
			// created for this test.
			Assert.Equal("E-mail Folder:" + System.IO.Path.GetFileName(store), Tap("E-MAIL").name);
			Assert.Equal("E-mail Folder:Inbox", Tap("INBOX").name);
			Assert.Equal("E-mail Folder:Projects", Tap("PROJECTS").name);
			Assert.Equal("E-mail Folder:Inbox", Tap("BACK").name);
			Tap("BACK");
			Assert.Equal("Computer", Tap("BACK").name);
		}

		[Fact]
		public void PagesAListAndATextLongerThanAScreen()
		{
			for (int i = 10; i < 20; i++)
				NewMail("Inbox", "m" + i, "From: Dan <dan@example.com>|Subject: note " + i + "|Received: 2026-12-01 10:" + i + ":00");
			Tap("E-MAIL");
			Tap("INBOX");
			// Ten added messages plus the subfolder and three samples make 14 items, so the first
			// page shows 8 of them and NEXT, and the second page shows PREVIOUS and the other 6.
			Assert.Equal(9, page.activeItems.Length);
			Assert.Equal(DexBase.NEXT, page.activeItems.Last());
			Tap(DexBase.NEXT);
			Assert.Equal(7, page.activeItems.Length);
			Assert.Equal(DexBase.PREVIOUS, page.activeItems[0]);
			Assert.StartsWith("9.Dan note 15", page.activeItems[1].ToString());
			Assert.Equal("PROJECTS", Tap(DexBase.PREVIOUS).activeItems[0]);

			NewMail("Inbox", "long", "From: Dan <dan@example.com>|Subject: long|Received: 2026-12-18 10:00:00", new string('x', 600));
			Tap("REFRESH");
			Tap(Shown("4.Dan long"));
			Assert.Null(page.commandsTop);
			// The 600-character body does not fit on one page, so only the first 512 characters
			// are shown and the next part is reached through a bottom command.
			Assert.Equal(512, page.text.Length);
			// The test taps the bottom command by its label, whatever that label is.
			Tap(page.commandsBottom[0].ToString());
			Assert.Equal(DexBase.PREVIOUS, page.commandsTop[0]);
			Assert.Null(page.commandsBottom);
			Assert.EndsWith("xx<br><br>body of long", page.text);
		}

		[Fact]
		public void FindsInAMailFolderOpensTheItemAndComesBack()
		{
			Tap("E-MAIL");
			Tap("INBOX");
			Tap(DexFolder.FIND);
			Post("corner");
			Assert.Equal(new object[] {"2.Bob Jones Lunch on Friday? 12/"}, page.activeItems);
			Assert.Equal("Email Message", Tap(page.activeItems[0].ToString()).name);
			// BACK from an item opened out of a find result returns to the Find page, not to the
			// folder.
			Assert.Equal("Find", Tap("BACK").name);
		}

		[Fact]
		public void ATappedItemThatVanishedIsReported()
		{
			Tap("E-MAIL");
			Tap("INBOX");
			Tap(DexFolder.FIND);
			Post("report");
			string found = page.activeItems[0].ToString();
			Tap(found);		// reading it marks it read, and so renames it in the folder
			Tap("BACK");
			// The tap uses the old label, which no longer names any item after the rename.
			Assert.Equal("Item not found", Tap(found).name);
			Assert.Equal("E-mail Folder:Inbox", Tap("BACK").name);
		}

		[Fact]
		public void RefreshShowsWhatArrived()
		{
			Tap("E-MAIL");
			Tap("INBOX");
			NewMail("Inbox", "new", "From: Dan <dan@example.com>|Subject: arrived|Received: 2026-12-18 08:00:00|Unread: yes");
			// The shown list is not reread until REFRESH, so a new file stays invisible until
			// then.
			Assert.DoesNotContain(page.activeItems, item => item.ToString().Contains("arrived"));
			Tap(DexBase.REFRESH);
			Shown("4.(n)Dan arrived");
		}
	
		[Fact]
		public void AFailureGoesBackAsAnErrorAndThePageStays()
		{
			Tap("E-MAIL");
			System.IO.Directory.Delete(System.IO.Path.Combine(store, "Inbox"), true);
			WA.DexRequest request = new WA.DexRequest();
			request.command = "INBOX";
			// The failing request goes straight to Answer, since Tap asserts that there is no
			// error; the error names the missing folder.
			Assert.Contains("Inbox", agent.Answer(request).errorMessage);
			// The same page name before and after shows that the failed command did not change the
			// current page.
			Assert.Equal(page.name, Tap("").name);
		}
	}
}
