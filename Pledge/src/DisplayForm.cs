/*
 * A small window without a control box that shows the current donor's name, draws the donation
 * amount as a row of banknotes, and takes a check number when the gift is a check. The owning form
 * drives it through SetName, Display, Clear and TogglePaymentMethod, and reads IsCash and
 * CheckNumber back. Pressing Enter in the check box calls that form's SetDonation. _notes holds
 * the bills from the last Display and is read only by the panel's Paint handler, so each change
 * calls Invalidate to redraw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CurrencyImageDisplay
{
    /// <summary>
    /// Shows the donor's name and the amount as pictures of the banknotes that make it up, and
    /// whether the gift is cash or a check with its number. Enter in the check number records the
    /// donation on the main form.
    /// </summary>
    public class DisplayForm : System.Windows.Forms.Form
    {
        private static readonly int[] Denominations = { 100, 50, 20, 10, 5, 1 };

        private PledgeFormIntf.IPledgeForm _pledgeForm;
        private List<int> _notes = new List<int>();
        private bool _isCash = true;
        private System.Windows.Forms.Label nameLbl;
        private System.Windows.Forms.Label methodLbl;
        private System.Windows.Forms.TextBox checkNoTxtBx;
        private System.Windows.Forms.Panel notesPnl;

        public DisplayForm(PledgeFormIntf.IPledgeForm pledgeForm)
        {
            _pledgeForm = pledgeForm;
            InitializeComponent();
            // Runs after InitializeComponent because it needs the controls; it sets the label and
            // the check box to match the cash default.
            ShowPaymentMethod();
        }

        private void InitializeComponent()
        {
            this.nameLbl = new System.Windows.Forms.Label();
            this.methodLbl = new System.Windows.Forms.Label();
            this.checkNoTxtBx = new System.Windows.Forms.TextBox();
            this.notesPnl = new System.Windows.Forms.Panel();
            this.nameLbl.Font = new System.Drawing.Font("Georgia", 12F);
            this.nameLbl.SetBounds(8, 8, 300, 24);
            this.methodLbl.SetBounds(316, 11, 90, 20);
            this.checkNoTxtBx.SetBounds(410, 8, 80, 20);
            this.checkNoTxtBx.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.checkNoTxtBx_KeyPress);
            this.notesPnl.SetBounds(8, 40, 482, 150);
            this.notesPnl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.notesPnl.Paint += new System.Windows.Forms.PaintEventHandler(this.notesPnl_Paint);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(498, 198);
            this.Controls.Add(this.nameLbl);
            this.Controls.Add(this.methodLbl);
            this.Controls.Add(this.checkNoTxtBx);
            this.Controls.Add(this.notesPnl);
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.Text = "Currency";
        }

        public void SetName(string name)
        {
            nameLbl.Text = name;
        }

        /// <summary>Splits the amount into the fewest notes, largest first, and shows them.</summary>
        public void Display(int amount)
        {
            // Takes as many of each denomination as fit, largest first: 137 gives 100, 20, 10, 5,
            // 1, 1. Zero or a negative amount gives no notes.
            _notes.Clear();
            foreach (int note in Denominations)
                for (; amount >= note; amount -= note)
                    _notes.Add(note);
            notesPnl.Invalidate();
        }

        public void Clear()
        {
            nameLbl.Text = "";
            _notes.Clear();
            notesPnl.Invalidate();
        }

        public void TogglePaymentMethod()
        {
            _isCash = !_isCash;
            ShowPaymentMethod();
            if (!_isCash)
            {
                // Activate brings this window forward first, so the Focus call gets keyboard input
                // into the check number box.
                Activate();
                checkNoTxtBx.Focus();
            }
        }

        public bool IsCash
        {
            get { return _isCash; }
        }

        /// <summary>-1 for cash; else the check number typed, 0 when it is not a number.</summary>
        public int CheckNumber
        {
            get
            {
                if (_isCash)
                    return -1;
                int number;
                if (!int.TryParse(checkNoTxtBx.Text, out number))
                    number = 0;
                return number;
            }
        }

        private void ShowPaymentMethod()
        {
            methodLbl.Text = _isCash ? "Cash" : "Check number:";
            checkNoTxtBx.Enabled = !_isCash;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (!_isCash)
                checkNoTxtBx.Focus();
        }

        private void checkNoTxtBx_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                // Marking the key handled keeps the Enter character out of the text box.
                e.Handled = true;
                _pledgeForm.SetDonation();
            }
        }

        /// <summary>Draws each note as a green bill with its value, overlapping left to right.</summary>
        private void notesPnl_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Font font = new Font("Georgia", 14F, FontStyle.Bold);
            // Spreads the bills over the panel width, less one bill and a margin, at most 90
            // apart. Six notes in the 482-wide panel give (482 − 130) / 5 = 70, so the last bill
            // starts at 354 and ends at 474.
            int step = _notes.Count > 1 ? Math.Min(90, (notesPnl.Width - 130) / (_notes.Count - 1)) : 0;
            for (int i = 0; i < _notes.Count; i++)
            {
                // Odd-numbered bills sit 20 lower, so overlapping bills keep their values
                // readable.
                Rectangle bill = new Rectangle(4 + i * step, 10 + (i % 2) * 20, 120, 56);
                g.FillRectangle(Brushes.Honeydew, bill);
                g.DrawRectangle(Pens.DarkGreen, bill);
                g.DrawEllipse(Pens.DarkGreen, bill.X + 40, bill.Y + 8, 40, 40);
                g.DrawString("$" + _notes[i], font, Brushes.DarkGreen, bill.X + 4, bill.Y + 4);
            }
            font.Dispose();
        }
    }
}
