/*
 * Tests the donations list form over four donations set up before each test. Today Anna gave 20 in
 * cash, and Carl gave 50 by check 1043 and 15 in cash; Anna also gave 7 in cash on the first of
 * January. A negative check number shows as cash. The default view is today's donations, so the
 * expected counts and totals depend on whether the test runs on the first of January, when the
 * January donation is today's too. The form's dataset, grid and boxes are read by name, and its
 * message boxes are answered through Dialogs.Run.
 */
using System;
using System.Data;
using System.Windows.Forms;
using NUnit.Framework;

namespace Pledge.Tests
{
    /// <summary>The list of donations: its dates, totals, deleting, viewing and printing.</summary>
    public class PaymentsTests : DbTest
    {
        private int _anna;
        private int _carl;

        [SetUp]
        public void Donations()
        {
            _anna = AddDonor("Anna Berg", 20, 101, ThisYear);
            _carl = AddDonor("Carl Dahl", null, 102, ThisYear);
            Exec("INSERT INTO pledgedonations (`date`, amount, pledger, year, checkno) VALUES (CURDATE(), 20, ?, ?, -1)", _anna, ThisYear);
            Exec("INSERT INTO pledgedonations (`date`, amount, pledger, year, checkno) VALUES (CURDATE(), 50, ?, ?, 1043)", _carl, ThisYear);
            Exec("INSERT INTO pledgedonations (`date`, amount, pledger, year, checkno) VALUES (CURDATE(), 15, ?, ?, -1)", _carl, ThisYear);
            Exec("INSERT INTO pledgedonations (`date`, amount, pledger, year, checkno) VALUES (?, 7, ?, ?, -1)",
                new DateTime(ThisYear, 1, 1), _anna, ThisYear);
        }

        /// <summary>
        /// The form's typed dataset holds its rows in a table named Table, the name a data adapter
        /// gives when it fills without a table mapping.
        /// </summary>
        private static DataTable Table(ListPaymentsForm form)
        {
            return Get<PaymentDS>(form, "paymentDS1").Tables["Table"];
        }

        [Test]
        public void ListShowsTodayOrTheYearWithTotalsAndCashForNegativeChecks()
        {
            ListPaymentsForm form = ListPaymentsForm.Create();
            form.Show();
            // Today's rows: 20 + 50 + 15 = 85 over three rows. On the first of January the 7 is
            // today's too, giving four rows and 92.
            Assert.That(Table(form).Rows.Count, Is.EqualTo(DateTime.Today.DayOfYear == 1 ? 4 : 3));
            Assert.That(Get<TextBox>(form, "totalTxtBx").Text, Is.EqualTo(DateTime.Today.DayOfYear == 1 ? "92" : "85"));
            DataGridView grid = Get<DataGridView>(form, "donationsDataGrid");
            // Row 0 is Anna's cash 20, shown as cash, and row 1 is Carl's check. Column 2 holds
            // the envelope number, 101 for Anna.
            Assert.That(grid.Rows[0].Cells["checkno"].FormattedValue, Is.EqualTo("cash"));
            Assert.That(grid.Rows[1].Cells["checkno"].FormattedValue, Is.EqualTo("1043"));
            Assert.That(grid.Rows[0].Cells[2].Value, Is.EqualTo(101));

            // Choosing the year loads all four donations.
            Get<RadioButton>(form, "yrDonRdBtn").Checked = true;
            Assert.That(Table(form).Rows.Count, Is.EqualTo(4));
            // The check total is 50 from one check; the cash total is 20 + 15 + 7 = 42 from three
            // donations; the whole is 92 from four donations.
            Dialogs dialogs = Dialogs.Run(() => Click(form, "totalBtn_Click"));
            Assert.That(dialogs.Seen, Is.EqualTo(new[] { "Total amount = 92\nCheck total = 50; (Number of checks = 1)\n"
                + "Cash total = 42; (Number of cash donations = 3)\nNumber of donations = 4" }));
        }

        [Test]
        public void CustomRangeLoadsWhenFocusLeavesThePickers()
        {
            // Two donations fall inside the range, 30 on the first of March and 12 on the last of
            // June, for a total of 42. The January 7 lies outside it.
            Exec("INSERT INTO pledgedonations (`date`, amount, pledger, year, checkno) VALUES (?, 30, ?, ?, -1)",
                new DateTime(ThisYear, 3, 1), _anna, ThisYear);
            Exec("INSERT INTO pledgedonations (`date`, amount, pledger, year, checkno) VALUES (?, 12, ?, ?, 77)",
                new DateTime(ThisYear, 6, 30), _carl, ThisYear);
            ListPaymentsForm form = ListPaymentsForm.Create();
            form.Show();
            DateTimePicker from = Get<DateTimePicker>(form, "specDatePk"), to = Get<DateTimePicker>(form, "toDateTimePicker");
            // The pickers load only when focus leaves them, so focus moves as a user's would. The
            // range includes both end dates.
            from.Focus();
            from.Value = new DateTime(ThisYear, 3, 1);
            to.Focus();
            to.Value = new DateTime(ThisYear, 6, 30);
            Get<Button>(form, "totalBtn").Focus();
            Assert.That(Get<RadioButton>(form, "specRdBtn").Checked, Is.True);
            Assert.That(Table(form).Rows.Count, Is.EqualTo(2));
            Assert.That(Get<TextBox>(form, "totalTxtBx").Text, Is.EqualTo("42"));
        }

        [Test]
        public void DeleteRemovesTheSelectedDonationAfterAsking()
        {
            ListPaymentsForm form = ListPaymentsForm.Create();
            form.Show();
            DataGridView grid = Get<DataGridView>(form, "donationsDataGrid");
            // Row 1 is Carl's check of 50, and its first cell holds the donation id.
            grid.CurrentCell = grid.Rows[1].Cells[0];
            int id = (int)grid.Rows[1].Cells[0].Value;

            // Answering No must keep the row.
            Dialogs.Run(() => Click(form, "deleteBtn_Click"), Dialogs.No);
            Assert.That(Scalar("SELECT COUNT(*) FROM pledgedonations WHERE id = ?", id), Is.EqualTo(1));

            Dialogs dialogs = Dialogs.Run(() => Click(form, "deleteBtn_Click"), Dialogs.Yes);
            Assert.That(dialogs.Seen, Is.EqualTo(new[] { "Are you sure you want to delete donation #" + id + "?" }));
            Assert.That(Scalar("SELECT COUNT(*) FROM pledgedonations WHERE id = ?", id), Is.EqualTo(0));
            // Removing the 50 leaves 85 - 50 = 35, or 92 - 50 = 42 on the first of January.
            Assert.That(Get<TextBox>(form, "totalTxtBx").Text, Is.EqualTo(DateTime.Today.DayOfYear == 1 ? "42" : "35"));

            // With the table emptied and the list reloaded, no row is left to delete.
            Exec("DELETE FROM pledgedonations");
            form.UpdateList();
            Assert.That(Dialogs.Run(() => Click(form, "deleteBtn_Click")).Seen, Is.EqualTo(new[] { "No row selected" }));
        }

        [Test]
        public void ViewDonorOpensTheDonorOfTheSelectedDonation()
        {
            ListPaymentsForm form = ListPaymentsForm.Create();
            form.Show();
            DataGridView grid = Get<DataGridView>(form, "donationsDataGrid");
            Func<string> viewed = () =>
            {
                string name = null;
                Dialogs.Run(() => Click(form, "donorBtn_Click"), dialog =>
                {
                    name = Get<ComboBox>(dialog, "nameCmbBx").Text;
                    dialog.Close();
                });
                return name;
            };
            grid.Rows[1].Selected = true;
            Assert.That(viewed(), Is.EqualTo("Carl Dahl"));

            // Sorted by amount descending, the rows read 50 (Carl), 20 (Anna), 15 (Carl). Row 1 is
            // now Anna, while row 1 of the table behind the grid is still Carl, so the donor must
            // be taken from the grid row.
            grid.Sort(grid.Columns["amountDataGridViewTextBoxColumn"], System.ComponentModel.ListSortDirection.Descending);
            grid.ClearSelection();
            grid.Rows[1].Selected = true;
            Assert.That(viewed(), Is.EqualTo("Anna Berg"), "the selected row of the sorted list");
        }

        [Test]
        public void PrintPrintsEveryRowOverPagesWithTheTotalAtTheEnd()
        {
            // Sixty more donations of 1 make 63 rows today, enough to need more than one page. The
            // total becomes 85 + 60 = 145, or 152 on the first of January.
            for (int i = 0; i < 60; i++)
                Exec("INSERT INTO pledgedonations (`date`, amount, pledger, year, checkno) VALUES (CURDATE(), 1, ?, ?, -1)", _anna, ThisYear);
            ListPaymentsForm form = ListPaymentsForm.Create();
            form.Show();
            string text = Printed(() => Click(form, "printBtn_Click"));
            // The text ends with a form feed after its last page; trimming it keeps the split from
            // adding an empty page.
            string[] pages = text.TrimEnd('\f').Split('\f');
            Assert.That(pages.Length, Is.GreaterThan(1));
            StringAssert.Contains("Page 1", pages[0]);
            StringAssert.Contains("Carl Dahl", pages[0]);
            StringAssert.Contains("cash", pages[0]);
            StringAssert.Contains("Total: " + (DateTime.Today.DayOfYear == 1 ? 152 : 145), pages[pages.Length - 1]);
            // The total is printed only after the last row, never on the first page.
            StringAssert.DoesNotContain("Total:", pages[0]);
        }
    }
}
