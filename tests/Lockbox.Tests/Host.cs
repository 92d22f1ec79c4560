/*
 * Gives every lockbox test a fresh start and shared builders. The constructor empties the
 * in-memory database and installs an HTTP context with an in-process session. The static helpers
 * then build the host records a test needs, each through its graph and each saving its own work:
 * the lockbox preferences, customers, AR invoices, a saved lockbox payment with its lines, and an
 * uploaded file placed in the session. Tests call Setup before the other builders.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.SessionState;
using PX.Data;
using PX.Objects.AR;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alvinix.LB.Tests
{
    /// <summary>The host's part in the tests: an empty database and a web request with a session.</summary>
    public abstract class HostTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test; as the
        /// database is static and shared, the assembly attribute above turns off parallel runs that
        /// would clear it under another test.
        /// </summary>
        protected HostTest()
        {
            PXDatabase.Clear();
            var context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
            // The session is in-process and lives in the context set as current below, which is
            // where PutUploadedFile stores the upload under the screen's key.
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("test", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
        }

        /// <summary>Publishes the customization and saves the preferences with the LOCKBOX numbering.</summary>
        protected static void Setup(int? schemaId = null)
        {
            new QUAVEROCustomizationPlugin().UpdateDatabase();
            var setup = PXGraph.CreateInstance<QUAVEROSetupMaint>();
            // EnableFileSchema is true only when a schemaId is passed; with the default null no
            // file layout schema is set.
            setup.SetupRecord.Insert(new QUAVEROSetup { LockBoxPayNumberingID = "LOCKBOX", EnableFileSchema = schemaId != null, FileLayoutSchema = schemaId });
            setup.Actions.PressSave();
        }

        protected static int Customer(string code, string name, decimal? writeOffLimit = null)
        {
            var graph = new PXGraph();
            // SmallBalanceAllow follows whether a write-off limit is given: Customer("X", "Y", 5m)
            // allows small balances up to 5, while the default leaves them off.
            var customer = (Customer)graph.Caches[typeof(Customer)].Insert(new Customer { AcctCD = code, AcctName = name, SmallBalanceAllow = writeOffLimit != null, SmallBalanceLimit = writeOffLimit });
            graph.Actions.PressSave();
            return customer.BAccountID.Value;
        }

        protected static ARInvoice Invoice(string refNbr, int customerID, decimal balance, string docType = "INV", string status = "N", bool released = true)
        {
            var graph = PXGraph.CreateInstance<ARInvoiceEntry>();
            // The same amount goes into the original amount and the open balance, so the invoice
            // starts unpaid; the date is fixed, and it is released with status N unless the caller
            // says otherwise.
            var invoice = graph.Document.Insert(new ARInvoice { DocType = docType, RefNbr = refNbr, CustomerID = customerID, CuryOrigDocAmt = balance, CuryDocBal = balance,
                Status = status, Released = released, DocDate = new DateTime(2024, 11, 1), DocDesc = "Invoice " + refNbr });
            graph.Actions.PressSave();
            return invoice;
        }

        /// <summary>A saved lockbox payment with the given lines, open in Process Lockbox.</summary>
        protected static QUAVEROPaymentEntry Payment(params QUAVEROPaymentLine[] lines)
        {
            var graph = PXGraph.CreateInstance<QUAVEROPaymentEntry>();
            // The header is inserted before any line; one PressSave then stores the header and its
            // lines together.
            graph.PaymentRecords.Insert(new QUAVEROPayment());
            foreach (var line in lines) graph.PaymentLines.Insert(line);
            graph.Actions.PressSave();
            return graph;
        }

        /// <summary>The upload dialog: the file goes into the session under the screen's key.</summary>
        protected static void PutUploadedFile(string name, string content) =>
            HttpContext.Current.Session[QUAVEROPaymentEntry.SessionKey] = new PX.SM.FileInfo(Guid.NewGuid(), name, null, Encoding.ASCII.GetBytes(content));
    }
}
