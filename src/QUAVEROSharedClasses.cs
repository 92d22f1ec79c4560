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

    }
}
