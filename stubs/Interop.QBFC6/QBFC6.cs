// Stand-in for the accounting program's SDK (QBFC 6 interop), which runs only on Windows beside
// the accounting program. It holds only the types and members that QBLib.SalesReceipt calls.
// A session keeps each sales receipt it is sent as one line of the text file salesreceipts.txt
// beside the program and answers status 0 with the next reference number; a receipt with a
// blank customer answers status 3140 (reference not found) and is not kept.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Interop.QBFC6
{
    public enum ENOpenMode { omSingleUser, omMultiUser, omDontCare }

    public class QBValue<T>
    {
        private T _value;
        public void SetValue(T value) { _value = value; }
        public T GetValue() { return _value; }
        public string GetAsString() { return Convert.ToString(_value, CultureInfo.InvariantCulture); }
    }

    public class QBRef
    {
        public QBValue<string> FullName = new QBValue<string>();
    }

    public class ISalesReceiptLineAdd
    {
        public QBRef ItemRef = new QBRef();
        public QBValue<double> Amount = new QBValue<double>();
    }

    public class IORSalesReceiptLineAdd
    {
        public ISalesReceiptLineAdd SalesReceiptLineAdd = new ISalesReceiptLineAdd();
    }

    public class IORSalesReceiptLineAddList
    {
        internal List<IORSalesReceiptLineAdd> Lines = new List<IORSalesReceiptLineAdd>();
        public IORSalesReceiptLineAdd Append()
        {
            IORSalesReceiptLineAdd line = new IORSalesReceiptLineAdd();
            Lines.Add(line);
            return line;
        }
    }

    public class ISalesReceiptAdd
    {
        public QBRef CustomerRef = new QBRef();
        public QBRef PaymentMethodRef = new QBRef();
        public QBRef DepositToAccountRef = new QBRef();
        public QBValue<string> CheckNumber = new QBValue<string>();
        public QBValue<DateTime> TxnDate = new QBValue<DateTime>();
        public QBValue<string> Memo = new QBValue<string>();
        public IORSalesReceiptLineAddList ORSalesReceiptLineAddList = new IORSalesReceiptLineAddList();
    }

    public class IMsgSetRequest
    {
        internal List<ISalesReceiptAdd> Requests = new List<ISalesReceiptAdd>();
        public ISalesReceiptAdd AppendSalesReceiptAddRq()
        {
            ISalesReceiptAdd request = new ISalesReceiptAdd();
            Requests.Add(request);
            return request;
        }
    }

    public class ISalesReceiptRet
    {
        public QBValue<string> RefNumber = new QBValue<string>();
    }

    public class IResponse
    {
        public int StatusCode;
        public QBValue<string> Type = new QBValue<string>();
        public object Detail;
    }

    public class IResponseList
    {
        internal List<IResponse> Responses = new List<IResponse>();
        public IResponse GetAt(int index) { return Responses[index]; }
    }

    public class IMsgSetResponse
    {
        public IResponseList ResponseList = new IResponseList();
    }

    public class QBSessionManager
    {
        private bool _open;
        private bool _inSession;

        /// <summary>The file that holds the receipts, one line each.</summary>
        public static string ReceiptFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "salesreceipts.txt"); }
        }

        /// <summary>
        /// appId and appName are ignored here and nothing is connected to, while the SDK's
        /// OpenConnection connects to the accounting program and fails when it cannot.
        /// </summary>
        public void OpenConnection(string appId, string appName) { _open = true; }

        /// <summary>
        /// companyFile and mode are ignored here, while the SDK's BeginSession opens the named
        /// company file in the given mode.
        /// </summary>
        public void BeginSession(string companyFile, ENOpenMode mode)
        {
            if (!_open)
                throw new InvalidOperationException("OpenConnection must come before BeginSession");
            _inSession = true;
        }

        /// <summary>
        /// The country and the two version numbers are ignored here, while in the SDK they fix the
        /// country and the version of the request format.
        /// </summary>
        public IMsgSetRequest CreateMsgSetRequest(string country, short major, short minor)
        {
            return new IMsgSetRequest();
        }

        public IMsgSetResponse DoRequests(IMsgSetRequest request)
        {
            if (!_inSession)
                throw new InvalidOperationException("No session has begun");
            IMsgSetResponse response = new IMsgSetResponse();
            foreach (ISalesReceiptAdd receipt in request.Requests)
                response.ResponseList.Responses.Add(Add(receipt));
            return response;
        }

        private static IResponse Add(ISalesReceiptAdd receipt)
        {
            IResponse response = new IResponse();
            response.Type.SetValue("rtSalesReceiptAddRs");
            string customer = receipt.CustomerRef.FullName.GetValue();
            if (string.IsNullOrEmpty(customer) || customer.Trim() == "")
            {
                response.StatusCode = 3140;
                return response;
            }
            int refNumber = 1;
            if (File.Exists(ReceiptFile))
                refNumber = File.ReadAllLines(ReceiptFile).Length + 1;
            double amount = 0;
            List<string> items = new List<string>();
            foreach (IORSalesReceiptLineAdd line in receipt.ORSalesReceiptLineAddList.Lines)
            {
                amount += line.SalesReceiptLineAdd.Amount.GetValue();
                items.Add(line.SalesReceiptLineAdd.ItemRef.FullName.GetValue());
            }
            string[] fields = {
                refNumber.ToString(), customer, receipt.PaymentMethodRef.FullName.GetValue(),
                receipt.CheckNumber.GetValue(), receipt.TxnDate.GetValue().ToString("yyyy-MM-dd"),
                receipt.DepositToAccountRef.FullName.GetValue(), receipt.Memo.GetValue(),
                string.Join(",", items.ToArray()), amount.ToString(CultureInfo.InvariantCulture) };
            File.AppendAllText(ReceiptFile, string.Join("\t", fields) + Environment.NewLine);
            ISalesReceiptRet ret = new ISalesReceiptRet();
            ret.RefNumber.SetValue(refNumber.ToString());
            response.Detail = ret;
            return response;
        }

        public void EndSession() { _inSession = false; }

        public void CloseConnection() { _open = false; }
    }
}
