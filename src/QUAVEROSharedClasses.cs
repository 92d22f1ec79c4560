using System.Collections.Generic;
using PX.Common;
using PX.Data;
using PX.Data.BQL;
using PX.Objects.AP;
using PX.Objects.AR;
using PX.Objects.Common;

namespace Alvinix.LB
{
    public static class QUAVEROSharedClasses
    {
        /// <summary>
        /// Groups one check number and customer with the AR invoices collected for it; the Invoices
        /// list starts empty and is never null after construction.
        /// </summary>
        public class QUAVEROChecksWithARInvoice
        {
            public string CheckNbr;
            public int? CustomerID;
            public List<ARInvoice> Invoices;

            public QUAVEROChecksWithARInvoice(string checkNbr, int? customerID)
            {
                CheckNbr = checkNbr;
                CustomerID = customerID;
                Invoices = new List<ARInvoice>();
            }
        }

        /// <summary>
        /// Header values of a BAI lockbox file, kept while the file is read so that each detail
        /// record ("4") can take the values of the file ("1"), batch ("5") and remittance ("6")
        /// records before it. Values are stored trimmed, as read from the file.
        /// </summary>
        public class CWLBBAIFile
        {
            public string OriginCode;
            public string DepositDate;
            public string BatchNbr;
            public string LockboxNbr;
            public string RemittanceAmt;
            public string RemittanceID;
            public string AccountNbr;
            public string CheckNbr;
            public string RemitterName;
        }
    }
}
