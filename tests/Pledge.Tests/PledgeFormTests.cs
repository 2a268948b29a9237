/*
 * Drives the main pledge window by calling its handlers, fields and properties by name through the
 * DbTest helpers Get, Click, Call and Prop. The tests run against a test database seeded with
 * AddDonor and Exec. Most tests build a new PledgeForm and usually show a donor by envelope number
 * first. They then check the controls, the rows read back with Scalar, and the dialog texts that
 * Dialogs.Run captured and answered in order. Input events are not simulated, so renaming a
 * handler or control breaks these tests even when the window still works.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CurrencyImageDisplay;
using NUnit.Framework;

namespace Pledge.Tests
{
    /// <summary>The main window: looking donors up, recording and its menus, done through its own handlers.</summary>
    public class PledgeFormTests : DbTest
    {
        /// <summary>
        /// Counts the donation rows stored for one pledger id; Convert is needed because COUNT
        /// comes back as a database integer type rather than an int.
        /// </summary>
        private static int Donations(int pledger)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM pledgedonations WHERE pledger = ?", pledger));
        }

        [Test]
        public void ShowDonorFindsTheYearsDonorAndFillsTheWeeklyAmount()
        {
            // The first donor's weekly amount of 20 is one of the amount boxes, while the second's
            // 37 is not, so the two donors exercise the box path and the text path.
            AddDonor("Anna Berg", 20, 101, ThisYear);
            AddDonor("Eva Frost", 37, 103, ThisYear);
            PledgeForm form = NewPledgeForm();

            // Weekly amount 20 matches a box, so that box is checked and the text stays empty, and
            // the status bar invites Enter straight away.
            ShowDonor(form, "101");
            Assert.That(Get<Label>(form, "nameLbl").Text, Is.EqualTo("Anna Berg"));
            Assert.That(Get<CheckedListBox>(form, "amtChkListBx").CheckedItems, Is.EqualTo(new[] { "20" }));
            Assert.That(Get<TextBox>(form, "amountTxtBx").Text, Is.EqualTo(""));
            Assert.That(Get<StatusBar>(form, "statusBar").Text, Is.EqualTo("Hit \"Enter\" to record donation"),
                "a stored amount shown by its box is the donor's own, not one to be replaced");

            // Weekly amount 37 has no box, so no box is checked and the amount goes into the text
            // box.
            ShowDonor(form, "103");
            Assert.That(Get<Label>(form, "nameLbl").Text, Is.EqualTo("Eva Frost"));
            Assert.That(Get<CheckedListBox>(form, "amtChkListBx").CheckedItems, Is.Empty);
            Assert.That(Get<TextBox>(form, "amountTxtBx").Text, Is.EqualTo("37"));

            // An envelope number with no donor that year ends in a single message dialog rather
            // than an exception.
            Dialogs dialogs = Dialogs.Run(() => ShowDonor(form, "999"));
            Assert.That(dialogs.Seen, Is.EqualTo(new[] { "Couldn't find donor for envelope number 999" }));
        }

        [Test]
        public void RecordInsertsTheDonationAndEnterInTheIdBoxRepeatsIt()
        {
            // A donor with no stored weekly amount, so recording is also expected to fill
            // weeklyAmount in from the recorded gift.
            int carl = AddDonor("Carl Dahl", null, 102, ThisYear);
            PledgeForm form = NewPledgeForm();
            ShowDonor(form, "102");
            Get<TextBox>(form, "amountTxtBx").Text = "35";

            Click(form, "recordBtn_Click");

            // A cash gift is stored with checkno -1 and today's date in the selected year; the
            // query finds that exact row and its id is reused in the status text check.
            object id = Scalar("SELECT id FROM pledgedonations WHERE pledger = ? AND amount = 35 AND year = ? "
                + "AND checkno = -1 AND `date` = CURDATE()", carl, ThisYear);
            Assert.That(id, Is.Not.Null);
            Assert.That(Get<StatusBar>(form, "statusBar").Text, Is.EqualTo("Recorded -- donation id: " + id));
            Assert.That(Scalar("SELECT weeklyAmount FROM pledgers WHERE id = ?", carl), Is.EqualTo(35));
            // The payments list window refreshes after recording, so the single new donation
            // already appears as one row.
            ListPaymentsForm list = Get<ListPaymentsForm>(form, "_lpForm");
            Assert.That(Get<PaymentDS>(list, "paymentDS1").Tables["Table"].Rows.Count, Is.EqualTo(1));

            // A carriage return typed in the id box records the same donation again, making two
            // rows for this donor.
            Call(form, "idTxtBx_KeyPress", null, new KeyPressEventArgs('\r'));
            Assert.That(Donations(carl), Is.EqualTo(2));
            StringAssert.StartsWith("Repeated -- donation id: ", Get<StatusBar>(form, "statusBar").Text);
        }

        [Test]
        public void RecordRefusesNoAmountAndAsksBeforeACheckThatIsNoNumber()
        {
            int anna = AddDonor("Anna Berg", null, 101, ThisYear);
            PledgeForm form = NewPledgeForm();
            ShowDonor(form, "101");
            // With nothing typed and no box checked, recording stops at a dialog and writes no
            // row.
            Dialogs dialogs = Dialogs.Run(() => Click(form, "recDonMenuItem_Click"));
            Assert.That(dialogs.Seen, Is.EqualTo(new[] { "Amount must be set." }));

            DisplayForm display = Get<DisplayForm>(form, "_cdForm");
            // Switching the currency display to check payment makes the check number box count,
            // and "abc" is not a number.
            display.TogglePaymentMethod();
            Get<TextBox>(display, "checkNoTxtBx").Text = "abc";
            Get<TextBox>(form, "amountTxtBx").Text = "15";
            // Answering No to the non-number question must leave the table empty for this donor.
            dialogs = Dialogs.Run(() => Click(form, "recDonMenuItem_Click"), Dialogs.No);
            Assert.That(dialogs.Seen, Is.EqualTo(new[] { "Entering check with non number, allow?" }));
            Assert.That(Donations(anna), Is.EqualTo(0));

            Dialogs.Run(() => Click(form, "recDonMenuItem_Click"), Dialogs.Yes);
            // After Yes, the unreadable check number is stored as 0.
            Assert.That(Scalar("SELECT checkno FROM pledgedonations WHERE pledger = ?", anna), Is.EqualTo(0));
        }

        [Test]
        public void AmountTakesTheCheckedBoxOrTheTextAndMinusOneClears()
        {
            PledgeForm form = NewPledgeForm();
            TextBox text = Get<TextBox>(form, "amountTxtBx");
            CheckedListBox boxes = Get<CheckedListBox>(form, "amtChkListBx");

            text.Text = "12";
            // Index 4 of the amount boxes is the 25 box, so checking it wins over the typed 12 and
            // empties the text.
            boxes.SetItemChecked(4, true);
            Assert.That(Prop(form, "Amount"), Is.EqualTo(25));
            Assert.That(text.Text, Is.EqualTo(""), "a checked box clears the text");

            text.Text = "40";
            Assert.That(boxes.CheckedItems, Is.Empty, "typing clears the boxes");
            Assert.That(Prop(form, "Amount"), Is.EqualTo(40));

            // Amount is non-public, so reflection sets it: 10 checks the matching box, and -1
            // unchecks every box.
            form.GetType().GetProperty("Amount", System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Instance).SetValue(form, 10, null);
            Assert.That(boxes.CheckedItems, Is.EqualTo(new[] { "10" }));
            form.GetType().GetProperty("Amount", System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Instance).SetValue(form, -1, null);
            Assert.That(boxes.CheckedItems, Is.Empty);

            // Text that does not parse as a number gives an Amount of 0.
            text.Text = "ten";
            Assert.That(Prop(form, "Amount"), Is.EqualTo(0));
        }

        [Test]
        public void UnrecordDeletesTheDonationRecordedLast()
        {
            int anna = AddDonor("Anna Berg", 20, 101, ThisYear);
            PledgeForm form = NewPledgeForm();
            ShowDonor(form, "101");
            // The donor's stored 20 checks a box, so each click records a 20 gift with no further
            // input.
            Click(form, "recDonMenuItem_Click");
            Click(form, "recDonMenuItem_Click");
            // The higher of the two new ids is the one expected to be deleted.
            int last = Convert.ToInt32(Scalar("SELECT MAX(id) FROM pledgedonations"));

            Click(form, "unRecMenItm_Click");

            Assert.That(Donations(anna), Is.EqualTo(1));
            Assert.That(Scalar("SELECT COUNT(*) FROM pledgedonations WHERE id = ?", last), Is.EqualTo(0));
            Assert.That(Get<StatusBar>(form, "statusBar").Text, Is.EqualTo("Unrecorded donation id: " + last));
        }

        [Test]
        public void CurrencyDisplayShowsTheNotesAndRecordsACheckOnEnter()
        {
            int carl = AddDonor("Carl Dahl", 30, 102, ThisYear);
            PledgeForm form = NewPledgeForm();
            ShowDonor(form, "102");
            // 185 is broken down as 100 + 50 + 20 + 10 + 5, the note list checked below.
            Get<TextBox>(form, "amountTxtBx").Text = "185";
            // The delay timer's handler is called directly, so the currency display fills at once
            // instead of after the timer interval.
            Click(form, "currencyDisplayDelayTimer_Tick");
            DisplayForm display = Get<DisplayForm>(form, "_cdForm");
            Assert.That(Get<List<int>>(display, "_notes"), Is.EqualTo(new[] { 100, 50, 20, 10, 5 }));
            Assert.That(Get<Label>(display, "nameLbl").Text, Is.EqualTo("Carl Dahl"));

            Message msg = new Message();
            // Control+S in the main window toggles the display from cash to check, so the next
            // Enter records a check.
            Call(form, "ProcessCmdKey", msg, Keys.Control | Keys.S);
            Assert.That(display.IsCash, Is.False);
            Get<TextBox>(display, "checkNoTxtBx").Text = "1043";
            // Enter in the display's check number box records the gift with check number 1043
            // taken from that box.
            Call(display, "checkNoTxtBx_KeyPress", null, new KeyPressEventArgs('\r'));

            Assert.That(Scalar("SELECT checkno FROM pledgedonations WHERE pledger = ? AND amount = 185", carl),
                Is.EqualTo(1043));
            // A second Control+S toggles back to cash, which shows as a check number of -1.
            Call(form, "ProcessCmdKey", msg, Keys.Control | Keys.S);
            Assert.That(display.CheckNumber, Is.EqualTo(-1));

            display.Close();
            // With the display closed, the key is no longer handled, and recording neither asks
            // about a check nor fails.
            Assert.That(Call(form, "ProcessCmdKey", msg, Keys.Control | Keys.S), Is.False);
            Assert.That(Dialogs.Run(() => Click(form, "recDonMenuItem_Click")).Seen, Is.Empty);
            Assert.That(Donations(carl), Is.EqualTo(2), "with the display closed a gift is recorded as cash");
        }

        [Test]
        public void SetVolumeSetsTheVolumeAndThePlaySoundSetting()
        {
            PledgeForm form = NewPledgeForm();
            // The handler fills the volume dialog and closes it with OK, as a user would.
            Dialogs.Run(() => Click(form, "setVolumeMenuItem_Click"), dialog =>
            {
                // The trackbar value 0x8000 is expected back from the mixer in both 16-bit halves
                // of the volume word, 0x80008000.
                Get<TrackBar>(dialog, "volumeTrkBr").Value = 0x8000;
                Get<CheckBox>(dialog, "soundChkBx").Checked = false;
                dialog.DialogResult = DialogResult.OK;
            });
            Assert.That(Win32.Winmm.GetVolume(), Is.EqualTo(0x80008000u));
            Assert.That(ConfigFile.PlaySound, Is.False);
            // The sound is played from a resource of the built program, not from a file on disk.
            Assert.That(Win32.Winmm.PlayWavResource("ka-ching.wav"), Is.True, "the sound is embedded");
        }

        [Test]
        public void SetDatabaseShowsThePartsAndStoresTheNewConnection()
        {
            PledgeForm form = NewPledgeForm();
            string server = null;
            Dialogs.Run(() => Click(form, "setDatabaseMenuItem_Click"), dialog =>
            {
                // The first field shows the server parsed from the current connection, and only
                // the second field, the database name, is changed.
                server = ((TextBox)Call(dialog, "Field", 0)).Text;
                ((TextBox)Call(dialog, "Field", 1)).Text = "otherdb";
                dialog.DialogResult = DialogResult.OK;
            });
            Assert.That(server, Is.EqualTo("localhost"));
            // The stored connection is rebuilt from the dialog's parts, so only the database part
            // differs from the test connection.
            Assert.That(ConfigFile.DBConnect, Is.EqualTo("Driver={MariaDB Unicode};Server=localhost;"
                + "Database=otherdb;Uid=pledgeuser;Pwd=pledgepass;Option=3"));
        }

        [Test]
        public void SetWeeklyAmountStoresTheAmountBoxForTheDonor()
        {
            int anna = AddDonor("Anna Berg", 20, 101, ThisYear);
            PledgeForm form = NewPledgeForm();
            ShowDonor(form, "101");
            Get<TextBox>(form, "amountTxtBx").Text = "42";
            // The typed amount is saved as the donor's weekly amount.
            Click(form, "SetWkAmtMenuItem_Click");
            Assert.That(Scalar("SELECT weeklyAmount FROM pledgers WHERE id = ?", anna), Is.EqualTo(42));

            // A checked box takes precedence over the text, so 25 is saved next.
            Get<CheckedListBox>(form, "amtChkListBx").SetItemChecked(4, true);
            Click(form, "SetWkAmtMenuItem_Click");
            Assert.That(Scalar("SELECT weeklyAmount FROM pledgers WHERE id = ?", anna), Is.EqualTo(25));
        }

        [Test]
        public void NewDonorAddsAPledger()
        {
            PledgeForm form = NewPledgeForm();
            // The first field becomes the donor's name and the second is stored as qbname.
            Dialogs.Run(() => Click(form, "newDonorMenuItem_Click"), dialog =>
            {
                ((TextBox)Call(dialog, "Field", 0)).Text = "Gus Hall";
                ((TextBox)Call(dialog, "Field", 1)).Text = "Hall, Gus";
                dialog.DialogResult = DialogResult.OK;
            });
            Assert.That(Scalar("SELECT qbname FROM pledgers WHERE name = 'Gus Hall'"), Is.EqualTo("Hall, Gus"));
        }

        [Test]
        public void YearListsYearsOnceAndOkChangesTheYearEverywhere()
        {
            int anna = AddDonor("Anna Berg", 20, 101, ThisYear);
            // An envelope and a gift two years back make that year appear in the data, while the
            // current and next years come only from the extra years in the settings.
            Exec("INSERT INTO envelopes VALUES (?, 7, ?)", anna, ThisYear - 2);
            Exec("INSERT INTO pledgedonations (`date`, amount, pledger, year) VALUES (CURDATE(), 5, ?, ?)", anna, ThisYear - 2);
            // The current year is present both in the data and among the extra years, so it tests
            // that the list has no duplicates.
            ConfigFile.AddExtraYear(ThisYear);
            ConfigFile.AddExtraYear(ThisYear + 1);
            PledgeForm form = NewPledgeForm();
            List<int> years = new List<int>();
            Dialogs.Run(() => Click(form, "yrMnItm_Click"), dialog =>
            {
                ComboBox box = Get<ComboBox>(dialog, "yearCmbBx");
                // The combo box is bound to data rows, and the first column holds the year.
                foreach (DataRowView item in box.Items)
                    years.Add((int)item[0]);
                box.Text = (ThisYear - 2).ToString();
                // OK stores the chosen year in the settings and sends it back to the main window.
                Click(dialog, "okBtn_Click");
            });
            Assert.That(years, Is.EqualTo(new[] { ThisYear - 2, ThisYear, ThisYear + 1 }));
            Assert.That(ConfigFile.Year, Is.EqualTo((ThisYear - 2).ToString()));
            Label year = Get<Label>(form, "yearLbl");
            Assert.That(year.Text, Is.EqualTo((ThisYear - 2).ToString()));
            // The test expects the year label in orange for this past year.
            Assert.That(year.ForeColor, Is.EqualTo(Color.Orange));
            DataTable list = Get<PaymentDS>(Get<ListPaymentsForm>(form, "_lpForm"), "paymentDS1").Tables[0];
            // The payments list is reloaded for the chosen year, so it shows envelope 7 from two
            // years back.
            Assert.That(list.Rows[0]["number"], Is.EqualTo(7), "the list shows that year's envelope");
        }

        [Test]
        public void NewYearAddsTheYearAfterTheLastAndSavesIt()
        {
            AddDonor("Anna Berg", 20, 101, ThisYear);
            YearForm form = new YearForm();
            form.Show();
            // Any dialog shown while adding the year is captured unanswered. The last known year
            // is the donor's current year, so the new year is one later.
            Dialogs.Run(() => Click(form, "newYrBtn_Click"));
            Assert.That(ConfigFile.ExtraYears, Is.EqualTo(new[] { ThisYear + 1 }));
            Assert.That(Get<ComboBox>(form, "yearCmbBx").Text, Is.EqualTo((ThisYear + 1).ToString()));
            Assert.That(form.Year, Is.EqualTo(ThisYear + 1));
        }

        [Test]
        public void QuickbooksSendsEachUnsentDonationAndKeepsItsReference()
        {
            // The first donor has an accounting name, but the second's is empty, so that donor's
            // receipt cannot be matched.
            int anna = AddDonor("Anna Berg", 20, 101, ThisYear, "Berg, Anna");
            int carl = AddDonor("Carl Dahl", 20, 102, ThisYear, "");
            Exec("INSERT INTO pledgedonations (`date`, amount, pledger, year, checkno) VALUES ('2026-03-01', 20, ?, ?, -1)", anna, ThisYear);
            Exec("INSERT INTO pledgedonations (`date`, amount, pledger, year, checkno) VALUES ('2026-03-08', 50, ?, ?, 1043)", anna, ThisYear);
            // This row already carries a receipt reference, 77, so it must be skipped and keep
            // that value.
            Exec("INSERT INTO pledgedonations (`date`, amount, pledger, year, checkno, qbtrans) VALUES ('2026-03-08', 9, ?, ?, -1, 77)", anna, ThisYear);
            Exec("INSERT INTO pledgedonations (`date`, amount, pledger, year, checkno) VALUES ('2026-03-08', 10, ?, ?, -1)", carl, ThisYear);
            string receipts = Interop.QBFC6.QBSessionManager.ReceiptFile;
            File.Delete(receipts);
            PledgeForm form = NewPledgeForm();

            // Yes answers the reference-not-found message for the second donor, and No answers
            // whether to abort, so the run carries on.
            Dialogs dialogs = Dialogs.Run(() => Click(form, "QBMenuItem_Click"), Dialogs.Yes, Dialogs.No);

            Assert.That(dialogs.Seen, Is.EqualTo(new[] { "Reference not found entering receipt for ", "Couldn't enter donation\nAbort?" }));
            // Each line holds the reference, customer, payment method, check number (empty for
            // cash), date, deposit account, year, item and amount.
            Assert.That(File.ReadAllLines(receipts), Is.EqualTo(new[] {
                "1\tBerg, Anna\tCash\t\t2026-03-01\tUndeposited Funds\t" + ThisYear + "\tStewardship\t20",
                "2\tBerg, Anna\tCheck\t1043\t2026-03-08\tUndeposited Funds\t" + ThisYear + "\tStewardship\t50" }));
            // Sent rows store their new references 1 and 2, the already sent row keeps 77, and the
            // failed one stays 0.
            Assert.That(Scalar("SELECT GROUP_CONCAT(qbtrans ORDER BY id) FROM pledgedonations"), Is.EqualTo("1,2,77,0"));
        }

        [Test]
        public void AboutShowsTheProgramAndItsVersion()
        {
            PledgeForm form = NewPledgeForm();
            string shown = null;
            Dialogs.Run(() => Click(form, "aboutMnItm_Click"), dialog =>
            {
                // Every control's text in the about box is joined with ";" so the program name and
                // version can be searched as one string.
                foreach (Control control in dialog.Controls)
                    shown += control.Text + ";";
                dialog.DialogResult = DialogResult.OK;
            });
            StringAssert.Contains("PledgeForm 1.0.0;", shown);
        }
    }
}
