using System;
using System.Windows.Forms;
using Interop.QBFC6;

namespace QBLib
{
    /// <summary>
    /// Encapsulates entering and updating a QuickBooks SalesReceipt.
    /// </summary>
    public class SalesReceipt
    {
        public enum PaymentMethodType
        {
            Check,
            Cash
        }
        private string _donor;                  // Name of donor customer in QuickBooks
        private decimal _amount;                // Amount of donation
        private PaymentMethodType _payMeth;     // Cash or Check
        private int _checkNo;                   // Number of donor's check
        private DateTime _date;                 // Date donation was received
        private int _year;                      // Tax year for this donation

        public SalesReceipt(string donor, decimal amount, PaymentMethodType payment_method, int check_number, DateTime date, int year)
        {
            _donor = donor;
            _amount = amount;
            _payMeth = payment_method;
            _checkNo = check_number;
            _date = date;
            _year = year;
        }

        // Publish these fields with read-only access
        public string Donor
        {
            get { return _donor; }
        }
        public decimal Amount
        {
            get { return _amount; }
        }
        public PaymentMethodType PaymentMethod
        {
            get { return _payMeth; }
        }
        public int CheckNumber
        {
            get { return _checkNo; }
        }
        public DateTime Date
        {
            get { return _date; }
        }
        public int Year
        {
            get { return _year; }
        }

        /// <summary>
        /// Enter this donation into QuickBooks
        /// </summary>
        /// <returns>QuickBooks reference number if successful; -1 if not</returns>
        public int Enter()
        {
            // Every failure path, including caught exceptions, returns -1, so callers must check
            // for it.
            int ref_no = -1;    // Value indicating failure

            IMsgSetRequest requestMsgSet;
            IMsgSetResponse responseMsgSet;
            QBSessionManager sessionManager = null;
            bool connectionOpen = false;
            bool sessionBegun = false;

            try
            {
                //create the session manager object
                sessionManager = new QBSessionManager();
                sessionManager.OpenConnection("", "Northfield Enter Donation C# sample");
                connectionOpen = true;
                sessionManager.BeginSession("", ENOpenMode.omDontCare);
                sessionBegun = true;

                //create the message set request object to hold our request
                requestMsgSet = sessionManager.CreateMsgSetRequest("US", 1, 0);

                // Enter a sales receipt
                ISalesReceiptAdd salesReceiptAdd = requestMsgSet.AppendSalesReceiptAddRq();
                salesReceiptAdd.CustomerRef.FullName.SetValue(_donor);
                // Any value other than Cash is entered as a check.
                if (_payMeth == PaymentMethodType.Cash)
                    salesReceiptAdd.PaymentMethodRef.FullName.SetValue("Cash");
                else
                {
                    salesReceiptAdd.PaymentMethodRef.FullName.SetValue("Check");
                    // Only check payments carry a check number, so _checkNo is ignored for cash.
                    salesReceiptAdd.CheckNumber.SetValue(_checkNo.ToString());
                }
                salesReceiptAdd.TxnDate.SetValue(_date);
                salesReceiptAdd.DepositToAccountRef.FullName.SetValue("Undeposited Funds");
                // The memo holds the tax year as plain digits, separate from the transaction date.
                salesReceiptAdd.Memo.SetValue(_year.ToString());

                // Append a line to the sales receipt with specified amount
                string item = "Stewardship";
                IORSalesReceiptLineAdd orSalesReceiptLineAdd = salesReceiptAdd.ORSalesReceiptLineAddList.Append();
                orSalesReceiptLineAdd.SalesReceiptLineAdd.ItemRef.FullName.SetValue(item);
                // The line amount is set as a double, so the decimal is converted here, e.g.
                // 25.50m becomes 25.5. Digits beyond double precision are lost.
                double amt = (double)_amount;
                orSalesReceiptLineAdd.SalesReceiptLineAdd.Amount.SetValue(amt);

                //Connect to QuickBooks and perform and send the request, then get the response
                responseMsgSet = sessionManager.DoRequests(requestMsgSet);

                //response data
                IResponse response = responseMsgSet.ResponseList.GetAt(0);
                int status_code = response.StatusCode;
                // Only status 0 yields a reference number; any other status shows a message and
                // returns -1.
                if (status_code == 0)
                {
                    string response_type = response.Type.GetAsString();
                    ISalesReceiptRet responseObj = response.Detail as ISalesReceiptRet;
                    // With status 0 but a detail that is not a sales receipt, the result stays -1
                    // and no message is shown.
                    if (responseObj != null)
                    {
                        string refnum = responseObj.RefNumber.GetValue();
                        // RefNumber comes back as text, so a non-numeric value throws here, is
                        // caught below, and leaves the result at -1.
                        ref_no = int.Parse(refnum);
                    }
                }
                else
                {
                    // Process error codes
                    if (status_code == 3140)        // Expected if stand-alone program is run before adding donation through QBWC
                    {
                        MessageBox.Show("Reference not found entering receipt for " + _donor);
                    }
                    else
                        MessageBox.Show("QB operation failed with status " + status_code.ToString());
               }
            }
            catch (Exception ex)
            {
               // The exception is not rethrown; after the message the caller sees only -1.
               MessageBox.Show("Exception entering donation: " + ex.Message);
            }
            finally
            {
                //End the session and close the connection to QuickBooks, each only if it was begun
                if (sessionBegun)
                    sessionManager.EndSession();
                // The connection is closed after the session ends, on success and failure alike.
                if (connectionOpen)
                    sessionManager.CloseConnection();
            }

            return ref_no;
        }
    }
}
