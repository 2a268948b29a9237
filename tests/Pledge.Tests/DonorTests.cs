/*
 * Drives the donor forms through their private controls and click handlers against the test
 * database. After the base class empties the database, each test starts with the same three
 * donors. Anna and Eva have weekly amounts and Carl has none. Anna gave 20 and 25 this year, while
 * Eva's 99 is booked to last year, so only Anna has a total for this year. Fields are read by name
 * through the helpers, dialogs the forms open are answered through Dialogs.Run, and printouts are
 * checked as the text of the PDF.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NUnit.Framework;

namespace Pledge.Tests
{
    /// <summary>The donor list, the donor's details and the envelopes.</summary>
    public class DonorTests : DbTest
    {
        /// <summary>
        /// Database ids of the donors, not their envelope numbers.
        /// </summary>
        private int _anna, _carl, _eva;

        [SetUp]
        public void ThreeDonors()
        {
            _anna = AddDonor("Anna Berg", 20, 101, ThisYear, "Berg, Anna");
            _carl = AddDonor("Carl Dahl", null, 102, ThisYear);
            _eva = AddDonor("Eva Frost", 37, 9, ThisYear);
            Exec("INSERT INTO pledgedonations (`date`, amount, pledger, year) VALUES (CURDATE(), 20, ?, ?)", _anna, ThisYear);
            Exec("INSERT INTO pledgedonations (`date`, amount, pledger, year) VALUES (CURDATE(), 25, ?, ?)", _anna, ThisYear);
            // Eva's only donation is booked to last year, so it adds to no total for this year.
            Exec("INSERT INTO pledgedonations (`date`, amount, pledger, year) VALUES (CURDATE(), 99, ?, ?)", _eva, ThisYear - 1);
        }

        /// <summary>
        /// Joins the first four columns with bars, as the assertions read them: envelope, name,
        /// weekly amount and this year's total. An empty cell shows as nothing between two bars.
        /// </summary>
        private static List<string> Rows(ListDonorsForm form)
        {
            List<string> rows = new List<string>();
            foreach (ListViewItem item in Get<ListView>(form, "donorsListVw").Items)
                rows.Add(item.SubItems[0].Text + "|" + item.SubItems[1].Text + "|" + item.SubItems[2].Text + "|" + item.SubItems[3].Text);
            return rows;
        }

        [TestCase("yes")]
        [TestCase("no")]
        public void ListDonorsShowsTheYearsTotalsByProcedureOrPlainSqlAndShowAllOffHidesNoTotal(string storedProcedures)
        {
            // Both settings must give the same rows, so the stored-procedure listing and the plain
            // SQL listing are held to one expectation.
            SetFlag("UseStoredProceduresIfAvailable", storedProcedures);
            ListDonorsForm form = new ListDonorsForm();
            form.Populate();
            form.Show();
            // Rows come in numeric envelope order, so 9 comes before 101. Eva's total is blank
            // because her 99 is in last year, and Carl's weekly amount is blank because it is
            // NULL.
            Assert.That(Rows(form), Is.EqualTo(new[] { "9|Eva Frost|37|", "101|Anna Berg|20|45", "102|Carl Dahl||" }));

            // Unchecking show-all leaves only the donors with a total this year: Anna alone, with
            // 20 + 25 = 45.
            Get<CheckBox>(form, "allChkBx").Checked = false;
            Assert.That(Rows(form), Is.EqualTo(new[] { "101|Anna Berg|20|45" }));
        }

        [Test]
        public void SearchFindsANameThenTheNextAndTheClosingChoiceShowsInTheMainWindow()
        {
            ListDonorsForm list = new ListDonorsForm();
            list.Populate();
            list.Show();
            // The list reads Eva, Anna, Carl. Searching "a" first stops on Eva Frost, and pressing
            // Search again moves on to Anna Berg.
            Get<TextBox>(list, "srchTxtBx").Text = "a";
            Click(list, "srchBtn_Click");
            Assert.That(list.SelectedName, Is.EqualTo("Eva Frost"));
            Click(list, "srchBtn_Click");
            Assert.That(list.SelectedName, Is.EqualTo("Anna Berg"));
            Get<TextBox>(list, "srchTxtBx").Text = "zed";
            // A term with no match gives a message that quotes the term in capitals.
            Assert.That(Dialogs.Run(() => Click(list, "srchBtn_Click")).Seen, Is.EqualTo(new[] { "Couldn't find string \"ZED\"" }));

            PledgeForm main = NewPledgeForm();
            Dialogs.Run(() => Click(main, "listDonorsMenuItem_Click"), dialog =>
            {
                // Row 2 is Carl. Closing the list puts his envelope number, not his id, into the
                // main form's box and his name into its label.
                Get<ListView>(dialog, "donorsListVw").Items[2].Selected = true;
                Click(dialog, "closeBtn_Click");
            });
            Assert.That(Get<TextBox>(main, "idTxtBx").Text, Is.EqualTo("102"));
            Assert.That(Get<Label>(main, "nameLbl").Text, Is.EqualTo("Carl Dahl"));
        }

        [Test]
        public void ViewOpensTheSelectedDonor()
        {
            ListDonorsForm list = new ListDonorsForm();
            list.Populate();
            list.Show();
            // Row 1 is Anna. The donor form that View opens shows her database id, not her
            // envelope.
            Get<ListView>(list, "donorsListVw").Items[1].Selected = true;
            string id = null;
            Dialogs.Run(() => Click(list, "vwBtn_Click"), dialog =>
            {
                id = Get<TextBox>(dialog, "idTxtBx").Text;
                dialog.Close();
            });
            Assert.That(id, Is.EqualTo(_anna.ToString()));
        }

        [Test]
        public void PrintListPrintsEveryDonor()
        {
            ListDonorsForm list = new ListDonorsForm();
            list.Populate();
            list.Show();
            // Carl and Eva have no total this year, yet the printed list holds them too.
            string text = Printed(() => Click(list, "prBtn_Click"));
            StringAssert.Contains("Eva Frost", text);
            StringAssert.Contains("Carl Dahl", text);
        }

        [Test]
        public void DonorShowsTheDonorAndTheYearsDonationsAndModifySavesThem()
        {
            DonorForm form = new DonorForm();
            form.SetId(_anna.ToString());
            form.Show();
            // Lets the messages queued by Show be handled before the fields are read.
            Application.DoEvents();
            Assert.That(Get<ComboBox>(form, "nameCmbBx").Text, Is.EqualTo("Anna Berg"));
            Assert.That(Get<TextBox>(form, "envNumTxtBx").Text, Is.EqualTo("101"));
            Assert.That(Get<TextBox>(form, "amtTxtBx").Text, Is.EqualTo("20"));
            Assert.That(Get<TextBox>(form, "qbNameTxtBx").Text, Is.EqualTo("Berg, Anna"));
            // visible_row_count is a private field of the grid's own implementation. At least
            // Anna's two donations of this year must be shown.
            Assert.That(Get<int>(Get<DataGrid>(form, "donationsDataGrid"), "visible_row_count"), Is.AtLeast(2));
            Assert.That(Get<TextBox>(form, "totalTxtBx").Text, Is.EqualTo("45"));
            Assert.That(form.EnvelopeNumber, Is.EqualTo("101"));

            // An empty amount is refused with a message, and the stored amount stays 20.
            Get<TextBox>(form, "amtTxtBx").Text = "";
            Assert.That(Dialogs.Run(() => Click(form, "modAmtBtn_Click")).Seen, Is.EqualTo(new[] { "Select a donor and type the weekly amount" }));
            Assert.That(Scalar("SELECT weeklyAmount FROM pledgers WHERE id = ?", _anna), Is.EqualTo(20));

            // 30.75 is expected to be saved as 30, so the fraction is dropped rather than rounded
            // up to 31. The changed qbname is saved in the same click.
            Get<TextBox>(form, "amtTxtBx").Text = "30.75";
            Get<TextBox>(form, "qbNameTxtBx").Text = "Berg, A.";
            Click(form, "modAmtBtn_Click");
            Assert.That(Scalar("SELECT CONCAT(weeklyAmount, '/', qbname) FROM pledgers WHERE id = ?", _anna), Is.EqualTo("30/Berg, A."));

            string text = Printed(() => Click(form, "prnBtn_Click"));
            // The printout carries the year's total, 20 + 25 = 45.
            StringAssert.Contains("Total: 45", text);
        }

        [Test]
        public void ShowDonorOpensTheDetailsOfTheCurrentEnvelope()
        {
            PledgeForm main = NewPledgeForm();
            // Envelope 9 is Eva's, so the menu item must open her details.
            ShowDonor(main, "9");
            string name = null;
            Dialogs.Run(() => Click(main, "showDonorMnItm_Click"), dialog =>
            {
                name = Get<ComboBox>(dialog, "nameCmbBx").Text;
                dialog.Close();
            });
            Assert.That(name, Is.EqualTo("Eva Frost"));
        }

        [Test]
        public void SetEnvelopeInsertsANewEnvelopeAndUpdatesAnExistingOne()
        {
            // Gus has no envelope, so choosing him leaves the envelope box empty and OK must
            // insert a row. INSERT ... RETURNING gives the new id as the scalar.
            int gus = Convert.ToInt32(Scalar("INSERT INTO pledgers (name, qbname) VALUES ('Gus Hall', 'Hall, Gus') RETURNING id"));
            SetEnvelope form = new SetEnvelope();
            form.Show();
            ComboBox names = Get<ComboBox>(form, "nameCmbBx");
            names.SelectedValue = gus;
            Assert.That(Get<TextBox>(form, "envTxtBx").Text, Is.EqualTo(""));
            Assert.That(Get<TextBox>(form, "qbNameTxtBx").Text, Is.EqualTo("Hall, Gus"));
            Get<TextBox>(form, "envTxtBx").Text = "120";
            Click(form, "OkBtn_Click");

            // A fresh form opens on Anna, who already has an envelope. Changing it to 111 must
            // update her row, not add a second one.
            form = new SetEnvelope();
            form.Show();
            Assert.That(Get<TextBox>(form, "envTxtBx").Text, Is.EqualTo("101"));
            Assert.That(Get<TextBox>(form, "qbNameTxtBx").Text, Is.EqualTo("Berg, Anna"));
            Get<TextBox>(form, "envTxtBx").Text = "111";
            Click(form, "OkBtn_Click");

            // Ids grow in insertion order, so the list reads Anna, Carl, Eva, Gus, each with
            // exactly one envelope for this year.
            Assert.That(Scalar("SELECT GROUP_CONCAT(CONCAT(pledgerId, ':', envelopeNum) ORDER BY pledgerId) FROM envelopes WHERE year = ?", ThisYear),
                Is.EqualTo(_anna + ":111," + _carl + ":102," + _eva + ":9," + gus + ":120"));
        }

        [Test]
        public void EnvelopeNumberGivesTheDonorOfTheConfiguredYearOnly()
        {
            // Carl's envelope 7 exists only in last year.
            Exec("INSERT INTO envelopes VALUES (?, 7, ?)", _carl, ThisYear - 1);
            Assert.That(IdConverter.Converter.EnvelopId2PledgerId("101"), Is.EqualTo(_anna.ToString()));
            Assert.That(IdConverter.Converter.EnvelopId2PledgerId("7"), Is.EqualTo(""));
            Assert.That(IdConverter.Converter.EnvelopId2PledgerId(""), Is.EqualTo(""));
            // The lookup follows the configured year. After the switch, 7 gives Carl, and Anna's
            // 101, which is booked to this year only, gives nothing.
            ConfigFile.Year = (ThisYear - 1).ToString();
            Assert.That(IdConverter.Converter.EnvelopId2PledgerId("7"), Is.EqualTo(_carl.ToString()));
            Assert.That(IdConverter.Converter.EnvelopId2PledgerId("101"), Is.EqualTo(""));
        }
    }
}
