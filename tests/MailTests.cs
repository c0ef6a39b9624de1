/*
 * Each mail test starts in the Inbox of the sample store, with three messages and a PROJECTS
 * subfolder. Message 1 is Alice's quarterly report with an attachment, 2 is Bob's lunch note and 3
 * is Carol's design review meeting request. The tests check the listing, reading, replies and
 * deletion, meeting responses, saving attachments, composing, recipients and today's calendar.
 * Results are checked both on the returned page and in the .msg files the agent writes into the
 * store's folders, such as Sent Items and Calendar.
 */
using System;
using System.IO;
using System.Linq;
using JaldaTra;
using Xunit;

namespace Tests
{
	public class MailTests : AgentTest
	{
		public MailTests()
		{
			Tap("E-MAIL");
			Tap("INBOX");
		}

		[Fact]
		public void ListsSubFoldersThenMessagesNewestFirstWithUnreadMarked()
		{
			// Subfolders come before messages, "(n)" marks unread mail, and each message item is
			// cut at 32 characters counting its number and marker, so "1.(n)Alice Smith Quarterly
			// report" becomes "1.(n)Alice Smith Quarterly repor".
			Assert.Equal(new object[] {"PROJECTS", "3.(n)Carol White Design review 1", "1.(n)Alice Smith Quarterly repor", "2.Bob Jones Lunch on Friday? 12/"},
				page.activeItems);
			// Four objects means one subfolder plus three messages.
			Assert.Equal(new object[] {"4 objects total", DexEmail.exchangeStatus}, page.items);
		}

		[Fact]
		public void ReadingAMessageMarksItRead()
		{
			Tap(Shown("1.(n)"));
			// The expected date goes through DateTime's default ToString, so it is formatted in
			// whatever culture the test runs under.
			Assert.Equal(new object[] {"from:Alice Smith", "to:Me;", "subject:Quarterly report", "received:" + new DateTime(2026, 12, 17, 9, 30, 0)}, page.items);
			Assert.Equal("Hi,<br>the quarterly report is attached.<br>Alice", page.text);
			Tap("BACK");
			// Without "(n)" this label only matches once the message counts as read.
			Shown("1.Alice Smith");
			// The read state is kept as a header in the message file itself, not only on the page.
			Assert.Contains("Unread: no", File.ReadAllText(Path.Combine(store, "Inbox", "1.msg")));
		}

		[Fact]
		public void DeliverSendsTheOutboxAndPicksUpNewMail()
		{
			Directory.CreateDirectory(Path.Combine(store, "Outbox"));
			NewMail("Outbox", "queued", "To: Dan <dan@example.com>|Subject: queued");
			NewMail("Inbox", "new", "From: Dan <dan@example.com>|Subject: arrived|Received: 2026-12-18 08:00:00|Unread: yes");
			// Send and receive empties the Outbox into Sent Items and rereads the Inbox, where the
			// new mail is listed as number 4, after the three samples.
			Tap(DexEmailFolder.SENDRECEIVE);
			Shown("4.(n)Dan arrived");
			Assert.Empty(Mails("Outbox"));
			Assert.Contains("Subject: queued", Mails("Sent Items").Single());
			Assert.StartsWith("Delivered at", DexEmail.exchangeStatus);
		}

		[Fact]
		public void RepliesToTheSenderOrToAllAndDeletes()
		{
			Tap(Shown("2.Bob"));
			Tap(DexEmailMessage.REPLY);
			Assert.Equal("COMPOSE", page.name);
			Assert.Equal(new object[] {"To:Bob Jones;", "Subj:RE: Lunch on Friday?"}, page.activeItems);
			Tap("BACK");
			Tap(DexEmailMessage.REPLYALL);
			// Reply to all puts the sender first and then the original recipients, yourself
			// included.
			Assert.Equal("To:Bob Jones;Me;Alice Smith;", page.activeItems[0]);
			Tap("BACK");
			Assert.Equal("E-mail Deleted", Tap(DexEmailMessage.DELETE).name);
			Assert.False(File.Exists(Path.Combine(store, "Inbox", "2.msg")));
			Tap("BACK");
			Assert.DoesNotContain(page.activeItems, item => item.ToString().StartsWith("2.Bob"));
		}

		[Fact]
		public void AnswersMeetingRequests()
		{
			string request = Path.Combine(store, "Inbox", "3.msg");
			Tap(Shown("3."));
			// Only a meeting request gets the accept, decline and tentative commands.
			Assert.Equal(new object[] {"BACK", "ACCEPT", "DECLINE", "ACCEPT TENTATIVE", "DELETE"}, page.commands);
			Assert.Equal("Meeting Request Declined", Tap(DexEmailMessage.DECLINE).name);
			Assert.Contains("Response: Declined", File.ReadAllText(request));
			// Declining mails the organizer a reply whose subject has "Declined:" in front and
			// adds nothing to Calendar, which still holds only the sample entry.
			Assert.Contains("To: Carol White <carol@example.com>; \nSubject: Declined: Design review\n", Mails("Sent Items").Single());
			Assert.Single(Mails("Calendar"));
			Tap("BACK");
			Tap(Shown("3."));
			Assert.Equal("Meeting Request Accepted Tentative", Tap(DexEmailMessage.TENTATIVE).name);
			Assert.Contains("Response: Tentative", File.ReadAllText(request));
			Tap("BACK");
			Tap(Shown("3."));
			Assert.Equal("Meeting Request Accepted", Tap(DexEmailMessage.ACCEPT).name);
			Assert.Contains("Response: Accepted", File.ReadAllText(request));
			// Tentative and Accept each add an entry to Calendar, which makes two for the design
			// review.
			Assert.Equal(2, Mails("Calendar").Count(m => m.Contains("Subject: Design review")));
		}

		[Fact]
		public void SavesAttachmentsIntoATypedFolder()
		{
			Tap(Shown("1."));
			Tap("attachments:report.txt ");
			// The save page offers the My Documents folder as its default text.
			Assert.Equal(DexComputer.myDocumentsFolder, page.textEdit);
			// A folder that does not exist gives an error page; BACK returns to the save page, so
			// the next Post uses its postCommand again.
			Assert.Equal("Error saving attachment(s)", Post(Path.Combine(store, "no such folder")).name);
			Tap("BACK");
			Assert.Equal("Attachment(s) saved", Post(store).name);
			Assert.Equal("Revenue: up 4%\nCosts: flat\n", File.ReadAllText(Path.Combine(store, "report.txt")));
		}

		[Fact]
		public void ComposesAndSends()
		{
			Tap(DexEmailFolder.NEWMESSAGE);
			Tap("To:");
			Post("dan@example.com");
			Tap("BACK TO MESSAGE");
			Tap("Subj:");
			Post("Hello");
			Assert.Equal(new object[] {"To:dan@example.com;", "Subj:Hello"}, page.activeItems);
			Assert.Equal("E-mail sent", Post("See you").name);
			Assert.Equal("E-mail Folder:Inbox", Tap("BACK").name);
			string sent = Mails("Sent Items").Single();
			// A bare address is also used as the display name, and each recipient ends with "; ".
			Assert.Contains("To: dan@example.com <dan@example.com>; \nSubject: Hello\n", sent);
			Assert.EndsWith("\nSee you", sent);
		}

		[Fact]
		public void RefusesToSendWithoutAnAddress()
		{
			Tap(DexEmailFolder.NEWMESSAGE);
			// Sending a body with no recipient is refused before anything is written to Sent
			// Items.
			Assert.Equal("Outgoing message is invalid", Post("text").name);
			Assert.Equal("COMPOSE", Tap("BACK").name);
			Assert.False(Directory.Exists(Path.Combine(store, "Sent Items")));
		}

		[Fact]
		public void AddsTypedAndAddressBookRecipientsAndRemovesOne()
		{
			Tap(DexEmailFolder.NEWMESSAGE);
			Tap("To:");
			Post("dan@example.com;erin@example.com");
			// Typed addresses are split at ';'. Tapping an entry removes it, and posting it again
			// adds it back at the end.
			Assert.Equal(new object[] {"dan@example.com", "erin@example.com"}, page.activeItems);
			Tap("erin@example.com");
			Assert.Equal(new object[] {"dan@example.com"}, page.activeItems);
			Assert.Equal(new object[] {"dan@example.com", "erin@example.com"}, Post("erin@example.com").activeItems);
			Tap("erin@example.com");
			Tap(DexEmailRecipients.ADDFROMADDRESSBOOK);
			Assert.Equal(new object[] {"BACK", DexFolder.FIND}, page.commands);
			Assert.Equal("Alice Smith alice@example.com", page.activeItems[0]);
			Tap("Bob Jones bob@example.com");
			// Picking an address book entry adds only the name, not the address.
			Assert.Equal(new object[] {"dan@example.com", "Bob Jones"}, page.activeItems);
			Tap("BACK TO MESSAGE");
			Assert.Equal("To:dan@example.com;Bob Jones;", page.activeItems[0]);
		}

		[Fact]
		public void ShowsTodaysAppointments()
		{
			// This appointment is dated tomorrow and must not appear; the two BACKs climb from the
			// Inbox up to the main menu.
			NewMail("Calendar", "tomorrow", "Subject: Later|Type: IPM.Appointment|Start: " + DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") + " 09:00|End: 10:00");
			Tap("BACK");
			Tap("BACK");
			Tap(DexComputer.CALENDAR);
			Assert.Equal("Calendar:" + DateTime.Now.ToShortDateString(), page.name);
			Assert.Equal(new object[] {"09:30-09:45 Team standup"}, page.activeItems);
			Assert.Equal("Email Message", Tap("09:30-09:45 Team standup").name);
		}
	}
}
