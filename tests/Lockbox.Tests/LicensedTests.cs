/*
 * Drives the lockbox payment screen's licensed actions end to end against the in-memory host. Each
 * test builds customers, invoices, numberings and payment profiles through the helpers, opens a
 * saved lockbox payment and marks its graph licensed. It then presses one action and reads the
 * saved rows back through a new graph. Link imitates the user ticking rows before Manually Link.
 * The expected tuples record how lines and invoices are matched, how amounts are split, and which
 * AR documents, numbers and statuses come out.
 */
using System;
using System.Linq;
using PX.Data;
using PX.Objects.AR;
using PX.Objects.CS;
using Xunit;

namespace Alvinix.LB.Tests
{
    /// <summary>The licensed jobs, each begun behind the licence check: the test marks the graph licensed.</summary>
    public class LicensedTests : HostTest
    {
        /// <summary>
        /// Sets IsLicensed on the graph's current licence row so the licence check at the start of
        /// each action passes; the same graph is returned for chaining.
        /// </summary>
        static T Licensed<T>(T graph) where T : QUAVEROPaymentEntry
        {
            graph.License.Current.IsLicensed = true;
            return graph;
        }

        /// <summary>AR setup with an invoice numbering six digits long and a payment numbering.</summary>
        static void ARSetupWithNumberings(string lastPaymentNbr = "PM0000")
        {
            var numberings = PXGraph.CreateInstance<NumberingMaint>();
            numberings.Header.Insert(new Numbering { NumberingID = "ARINVOICE", NewSymbol = "<NEW>" });
            numberings.Sequence.Insert(new NumberingSequence { StartNbr = "000001", EndNbr = "999999", LastNbr = "001000", StartDate = new DateTime(2000, 1, 1) });
            numberings.Header.Insert(new Numbering { NumberingID = "ARPAYMENT", NewSymbol = "<NEW>" });
            // With the stub numbering, the next payment number adds the step 1 to the trailing
            // digits: PM0000 gives PM0001. Passing PM9999 gives PM10000, one character longer,
            // which the sequence rejects as run out.
            numberings.Sequence.Insert(new NumberingSequence { StartNbr = "PM0001", EndNbr = "PM9999", LastNbr = lastPaymentNbr, StartDate = new DateTime(2000, 1, 1) });
            numberings.Actions.PressSave();
            var graph = new PXGraph();
            graph.Caches[typeof(ARSetup)].Insert(new ARSetup { InvoiceNumberingID = "ARINVOICE", PaymentNumberingID = "ARPAYMENT" });
            graph.Actions.PressSave();
        }

        static void Profile(int customerID, string paymentMethod, string account, string routing)
        {
            var graph = PXGraph.CreateInstance<CustomerPaymentMethodMaint>();
            graph.CustomerPaymentMethod.Insert(new CustomerPaymentMethod { BAccountID = customerID, PaymentMethodID = paymentMethod });
            graph.GetExtension<CWLBxCustomerPaymentMethodMaint>().QUAVEROProfiles.Insert(new CWLBCPMLBProfile { AcctNbr = account, RoutingNbr = routing });
            graph.Actions.PressSave();
        }

        static QUAVEROPaymentLine[] Lines(QUAVEROPaymentEntry graph) => graph.PaymentLines.Select().RowCast<QUAVEROPaymentLine>().ToArray();
        static QUAVEROPaymentInvoice[] Invoices(QUAVEROPaymentEntry graph) => graph.InvoiceMatched.Select().RowCast<QUAVEROPaymentInvoice>().ToArray();

        /// <summary>The user ticks lines and invoices in the grids, then presses Manually Link.</summary>
        static void Link(QUAVEROPaymentEntry graph, QUAVEROPaymentLine line, params string[] invoices)
        {
            foreach (var refNbr in invoices)
            {
                // An invoice already shown in the grid is reused; otherwise a row is added with
                // type CRM for numbers starting with CRM and INV for the rest. Its balance is read
                // from the AR invoice, which therefore must exist.
                var row = Invoices(graph).FirstOrDefault(i => i.ARRefNbr == refNbr) ??
                    graph.InvoiceMatched.Insert(new QUAVEROPaymentInvoice { DocType = refNbr.StartsWith("CRM") ? "CRM" : "INV", ARRefNbr = refNbr,
                        DocBal = ((ARInvoice)PXSelect<ARInvoice, Where<ARInvoice.refNbr, Equal<Required<ARInvoice.refNbr>>>>.Select(graph, refNbr)).CuryDocBal });
                // Invoices are ticked before the line, both through UpdateFromUI so the field
                // events run as they would for a user.
                graph.InvoiceMatched.Cache.UpdateFromUI<QUAVEROPaymentInvoice.selected>(row, true);
            }
            graph.PaymentLines.Cache.UpdateFromUI<QUAVEROPaymentLine.selected>(line, true);
            graph.manuallyLink.Press();
        }

        [Fact]
        public void Auto_Match_Customers_uses_the_lockbox_profiles_then_the_file_description()
        {
            Setup();
            int acme = Customer("ACME", "ACME CORP");
            int beta = Customer("BETA", "Beta Supplies");
            Profile(beta, "CHECK", "111", "021000021");
            // Check 1 carries beta's account and routing, the routing with a trailing space, and
            // the description ACME, yet beta is expected, so the profile wins over the
            // description. Check 2 falls back to the code ACME. Check 3 already has a check link
            // and stays empty, check 4 names no customer, and check 5 keeps the beta it was given.
            var graph = Licensed(Payment(
                new QUAVEROPaymentLine { CheckNbr = "1", AcctNbr = "111", ABART = "021000021 ", CustomerFileDescription = "ACME" },
                new QUAVEROPaymentLine { CheckNbr = "2", CustomerFileDescription = "ACME" },
                new QUAVEROPaymentLine { CheckNbr = "3", CustomerFileDescription = "ACME", CheckLink = "0001" },
                new QUAVEROPaymentLine { CheckNbr = "4", CustomerFileDescription = "Nobody" },
                new QUAVEROPaymentLine { CheckNbr = "5", CustomerFileDescription = "ACME", CustomerID = beta }));

            graph.autoMatchCustomers.Press();

            // The action saves its own changes, leaving nothing unsaved, and the assertion below
            // reads the rows through a new graph.
            Assert.False(graph.IsDirty);
            var saved = PXSelect<QUAVEROPaymentLine>.Select(new PXGraph()).RowCast<QUAVEROPaymentLine>().Select(l => l.CustomerID);
            Assert.Equal(new int?[] { beta, acme, null, null, beta }, saved);
        }

        [Fact]
        public void Auto_Match_Invoices_finds_invoices_by_number_forms_then_amount_and_links_each_check()
        {
            Setup();
            ARSetupWithNumberings();
            int acme = Customer("ACME", "ACME CORP");
            int beta = Customer("BETA", "Beta Supplies");
            // 001235 is six digits long like the invoice numbering, while the payment line below
            // gives only 1235.
            Invoice("INV-1234", acme, 100m);
            Invoice("001235", acme, 200m);
            Invoice("IN-1236", acme, 300m);
            Invoice("INV-9", beta, 75m);
            Invoice("INV-7", beta, 50m);
            Invoice("INV-8", beta, 60m);
            Invoice("INV-6", beta, 40m);
            // INV-7 sits on an unreleased adjustment of a payment on hold (status H), and INV-6 on
            // a released adjustment of a payment with status N; only INV-7 ends up unmatched
            // below.
            var pending = PXGraph.CreateInstance<ARPaymentEntry>();
            pending.Document.Insert(new ARPayment { DocType = "PMT", CustomerID = beta, Status = "H" });
            pending.Adjustments.Insert(new ARAdjust { AdjdDocType = "INV", AdjdRefNbr = "INV-7" });
            pending.Actions.PressSave();
            pending.Document.Insert(new ARPayment { DocType = "PMT", CustomerID = beta, Status = "N" });
            pending.Adjustments.Insert(new ARAdjust { AdjdDocType = "INV", AdjdRefNbr = "INV-6", Released = true });
            pending.Actions.PressSave();
            // C1 names three acme invoices in other forms than the stored numbers, plus a beta
            // invoice. C2 gives no invoice number, only 75, which among beta's invoices only INV-9
            // has.
            var graph = Licensed(Payment(
                new QUAVEROPaymentLine { CheckNbr = "C1", CustomerID = acme, InvoiceNbr = "INV1234", CuryInvoiceAmount = 100m, CuryCheckAmount = 600m },
                new QUAVEROPaymentLine { CheckNbr = "C1", CustomerID = acme, InvoiceNbr = "1235", CuryInvoiceAmount = 200m, CuryCheckAmount = 600m },
                new QUAVEROPaymentLine { CheckNbr = "C1", CustomerID = acme, InvoiceNbr = "1236", CuryInvoiceAmount = 300m, CuryCheckAmount = 600m },
                new QUAVEROPaymentLine { CheckNbr = "C1", CustomerID = beta, InvoiceNbr = "INV-8", CuryInvoiceAmount = 60m, CuryCheckAmount = 600m },
                new QUAVEROPaymentLine { CheckNbr = "C2", CustomerID = beta, CuryInvoiceAmount = 75m, CuryCheckAmount = 75m },
                new QUAVEROPaymentLine { CheckNbr = "C3", CustomerID = beta, InvoiceNbr = "INV-7", CuryInvoiceAmount = 50m, CuryCheckAmount = 50m },
                new QUAVEROPaymentLine { CheckNbr = "C4", CustomerID = beta, InvoiceNbr = "INV-6", CuryInvoiceAmount = 40m, CuryCheckAmount = 40m }));

            graph.autoMatchInvoices.Press();

            // The acme lines on C1 sum to 100 + 200 + 300 = 600, the whole check, and all get link
            // 0001 with match type A; INV-8 is left with its 60 unapplied and type X. Links count
            // only the checks that get linked: C2 gets 0002, C3 none, C4 0003.
            Assert.Equal(new[] { ("INV-1234", "0001", true, "A", 100m, 0m), ("001235", "0001", true, "A", 200m, 0m), ("IN-1236", "0001", true, "A", 300m, 0m),
                                 ("INV-8", "0001", false, "X", 0m, 60m), ("INV-9", "0002", true, "A", 75m, 0m), ("INV-7", null, false, "X", 0m, 50m),
                                 ("INV-6", "0003", true, "A", 40m, 0m) },
                Lines(graph).Select(l => (l.InvoiceNbr, l.CheckLink, l.Matched.Value, l.MatchType, l.CuryAppliedAmount.Value, l.CuryUnappliedAmount.Value)));
            // Only matched invoices enter the invoice grid, each paid in full with balance 0;
            // INV-8 and INV-7 stay out.
            Assert.Equal(new[] { ("INV-1234", "0001", 100m, 0m), ("001235", "0001", 200m, 0m), ("IN-1236", "0001", 300m, 0m), ("INV-9", "0002", 75m, 0m), ("INV-6", "0003", 40m, 0m) },
                Invoices(graph).Select(i => (i.ARRefNbr, i.CheckLink, i.PayAmount.Value, i.DocBal.Value)));
            Assert.All(Invoices(graph), i => Assert.True(i.Matched == true && i.Selected == false));
        }

        [Fact]
        public void Manually_Link_spreads_one_check_over_the_invoices_and_UnLink_resets_them()
        {
            Setup();
            int acme = Customer("ACME", "ACME CORP");
            Invoice("INV-1", acme, 300m);
            Invoice("INV-2", acme, 400m);
            Invoice("CRM-1", acme, 50m, docType: "CRM");
            // The line has no customer; after linking it carries acme's, taken from the invoices.
            var graph = Licensed(Payment(new QUAVEROPaymentLine { CheckNbr = "A", CuryCheckAmount = 500m, CuryInvoiceAmount = 500m }));

            Link(graph, Lines(graph)[0], "INV-1", "INV-2", "CRM-1");

            var line = Lines(graph)[0];
            Assert.Equal(("0001", true, "M", 500m, 0m, acme, true), (line.CheckLink, line.Matched.Value, line.MatchType, line.CuryAppliedAmount.Value, line.CuryUnappliedAmount.Value, line.CustomerID.Value, line.CreatePaymentApp.Value));
            // The credit memo adds its 50 to the 500 check, giving 550 to pay. INV-1 gets 300,
            // INV-2 the remaining 250 of its 400 (balance 150), and CRM-1 is applied as -50, so
            // 300 + 250 - 50 = 500.
            Assert.Equal(new[] { ("INV-1", 300m, 0m), ("INV-2", 250m, 150m), ("CRM-1", -50m, 0m) }, Invoices(graph).Select(i => (i.ARRefNbr, i.PayAmount.Value, i.DocBal.Value)));
            Assert.All(Invoices(graph), i => Assert.Equal(("0001", true), (i.CheckLink, i.Matched.Value)));

            graph.PaymentLines.Cache.UpdateFromUI<QUAVEROPaymentLine.selected>(line, true);
            foreach (var invoice in Invoices(graph)) graph.InvoiceMatched.Cache.UpdateFromUI<QUAVEROPaymentInvoice.selected>(invoice, true);
            // The line and every invoice are ticked again before Manually UnLink, the way the user
            // would.
            graph.manuallyUnLink.Press();

            line = Lines(graph)[0];
            // Unlinking undoes everything: the whole 500 is unapplied again, the invoices get
            // their original balances back, and nothing stays ticked or linked.
            Assert.Equal((null, false, "X", 0m, 500m, false), (line.CheckLink, line.Matched.Value, line.MatchType, line.CuryAppliedAmount.Value, line.CuryUnappliedAmount.Value, line.CreatePaymentApp.Value));
            Assert.Equal(new[] { ("INV-1", 0m, 300m), ("INV-2", 0m, 400m), ("CRM-1", 0m, 50m) }, Invoices(graph).Select(i => (i.ARRefNbr, i.PayAmount.Value, i.DocBal.Value)));
            Assert.All(Invoices(graph), i => Assert.Equal((null, false, false), (i.CheckLink, i.Matched.Value, i.Selected.Value)));
        }

        [Fact]
        public void Process_Payments_creates_the_AR_payments_and_completes_the_batch()
        {
            Setup();
            ARSetupWithNumberings();
            int acme = Customer("ACME", "ACME CORP");
            int beta = Customer("BETA", "Beta Supplies");
            Profile(acme, "CHECK", "111", "021000021");
            Invoice("INV-1", acme, 300m);
            // C1 is linked to INV-1, and its account and routing match acme's CHECK profile; C2
            // asks for a payment and C3 for a prepayment, both for beta, who has no profile.
            var graph = Licensed(Payment(
                new QUAVEROPaymentLine { CheckNbr = "C1", AcctNbr = "111", ABART = "021000021", CustomerID = acme, CuryCheckAmount = 300m, CuryInvoiceAmount = 300m },
                new QUAVEROPaymentLine { CheckNbr = "C2", CustomerID = beta, CuryCheckAmount = 80m, CuryInvoiceAmount = 80m, CreatePayment = true },
                new QUAVEROPaymentLine { CheckNbr = "C3", CustomerID = beta, CuryCheckAmount = 20m, CuryInvoiceAmount = 20m, CreatePrePayment = true }));
            Link(graph, Lines(graph)[0], "INV-1");

            graph.processPayments.Press();

            var reader = new PXGraph();
            var payments = PXSelect<ARPayment>.Select(reader).RowCast<ARPayment>().ToList();
            // Numbers come from ARPAYMENT in the order the documents are made: the linked C1 gets
            // PM0001, the prepayment C3 PM0002 and the payment C2 PM0003. Only C1 gets a payment
            // method, from the matched profile; all are off hold with status B and their full
            // amount open.
            Assert.Equal(new[] { ("PMT", "PM0001", acme, "C1", 300m, "CHECK", false, "B", 300m), ("PPM", "PM0002", beta, "C3", 20m, null, false, "B", 20m), ("PMT", "PM0003", beta, "C2", 80m, null, false, "B", 80m) },
                payments.Select(p => (p.DocType, p.RefNbr, p.CustomerID.Value, p.ExtRefNbr, p.CuryOrigDocAmt.Value, p.PaymentMethodID, p.Hold.Value, p.Status, p.CuryDocBal.Value)));
            // Only the linked check applies to an invoice: 300 from PM0001 to INV-1.
            var application = Assert.Single(PXSelect<ARAdjust>.Select(reader).RowCast<ARAdjust>());
            Assert.Equal(("PMT", "PM0001", "INV", "INV-1", 300m), (application.AdjgDocType, application.AdjgRefNbr, application.AdjdDocType, application.AdjdRefNbr, application.CuryAdjgAmt.Value));
            Assert.All(PXSelect<QUAVEROPaymentLine>.Select(reader).RowCast<QUAVEROPaymentLine>(), l => Assert.True(l.PaymentProcessed));
            // With every line processed, the batch status becomes C.
            Assert.Equal("C", ((QUAVEROPayment)PXSelect<QUAVEROPayment>.Select(reader)).Status);
        }

        [Fact]
        public void Process_Payments_updates_a_referenced_payment_keeps_the_batch_open_and_names_the_customer_of_a_failure()
        {
            Setup();
            // PM9999 leaves no next payment number, so creating any new payment fails.
            ARSetupWithNumberings(lastPaymentNbr: "PM9999");
            int acme = Customer("ACME", "ACME CORP");
            int beta = Customer("BETA", "Beta Supplies");
            Invoice("INV-2", acme, 60m);
            var existing = new PXGraph();
            existing.Caches[typeof(ARPayment)].Insert(new ARPayment { DocType = "PMT", RefNbr = "OLD1", CustomerID = acme, CuryDocBal = 500m, CuryOrigDocAmt = 500m, Status = "N" });
            existing.Actions.PressSave();
            var graph = Licensed(Payment(
                new QUAVEROPaymentLine { CheckNbr = "C4", CustomerID = acme, CustomerFileDescription = "ACME CORP", CuryCheckAmount = 60m, CuryInvoiceAmount = 60m, InvoiceNbr = "INV-2" },
                new QUAVEROPaymentLine { CheckNbr = "C5", CustomerID = beta, CustomerFileDescription = "Beta Supplies", CuryCheckAmount = 10m, CuryInvoiceAmount = 10m, CreatePayment = true },
                new QUAVEROPaymentLine { CheckNbr = "C6", CustomerID = beta, CuryCheckAmount = 5m, CuryInvoiceAmount = 5m, CreatePaymentApp = true }));
            // UpdateFromUI returns the updated row, which the next update must use; the first line
            // is pointed at the existing payment OLD1.
            var line = (QUAVEROPaymentLine)graph.PaymentLines.Cache.UpdateFromUI<QUAVEROPaymentLine.paymentDocType>(Lines(graph)[0], "PMT");
            graph.PaymentLines.Cache.UpdateFromUI<QUAVEROPaymentLine.paymentRefNbr>(line, "OLD1");
            graph.InvoiceMatched.Insert(new QUAVEROPaymentInvoice { DocType = "INV", ARRefNbr = "INV-2", DocBal = 60m });
            // Matched and the check link are set directly rather than through Manually Link, then
            // put back into the cache with Update.
            line.Matched = true;
            line.CheckLink = "0001";
            graph.PaymentLines.Update(line);

            // The failure on C5 stops the run and surfaces with the customer name Beta Supplies in
            // its message.
            var error = Assert.Throws<Exception>(() => graph.processPayments.Press());

            Assert.Equal("There was an error creating a Payment for customer Beta Supplies. The numbering sequence ARPAYMENT has run out of numbers.", error.Message);
            var updated = (ARPayment)PXSelect<ARPayment>.Select(new PXGraph());
            // The work for C4 stays saved despite the later failure: OLD1 now carries 60 instead
            // of 500 and applies it to INV-2. C5 and C6 stay unprocessed and the batch stays open
            // (O).
            Assert.Equal(("OLD1", 60m), (updated.RefNbr, updated.CuryOrigDocAmt.Value));
            var application = Assert.Single(PXSelect<ARAdjust>.Select(new PXGraph()).RowCast<ARAdjust>());
            Assert.Equal(("OLD1", "INV-2", 60m), (application.AdjgRefNbr, application.AdjdRefNbr, application.CuryAdjgAmt.Value));
            Assert.Equal(new bool?[] { true, false, false }, PXSelect<QUAVEROPaymentLine>.Select(new PXGraph()).RowCast<QUAVEROPaymentLine>().Select(l => l.PaymentProcessed));
            Assert.Equal("O", ((QUAVEROPayment)PXSelect<QUAVEROPayment>.Select(new PXGraph())).Status);
        }

        [Fact]
        public void Create_Customer_Document_and_Unapplied_Payment_open_the_AR_screens_in_a_new_window()
        {
            Setup();
            // This payment graph is not marked licensed, and both actions still redirect by
            // throwing, each with its AR graph in a new window.
            var graph = Payment();
            var document = Assert.Throws<PXRedirectRequiredException>(() => graph.createCustomerDocument.Press());
            var payment = Assert.Throws<PXRedirectRequiredException>(() => graph.createCustomerUnappliedPayment.Press());
            Assert.IsType<ARInvoiceEntry>(document.Graph);
            Assert.IsType<ARPaymentEntry>(payment.Graph);
            Assert.All(new[] { document, payment }, r => Assert.Equal(PXBaseRedirectException.WindowMode.NewWindow, r.Mode));
        }

        [Fact]
        public void Imported_lines_find_their_customer_and_move_into_a_new_lockbox_payment()
        {
            Setup();
            int acme = Customer("ACME", "ACME CORP");
            int beta = Customer("BETA", "Beta Supplies");
            var graph = PXGraph.CreateInstance<QUAVEROPaymentLinesEntry>();
            graph.IsImport = true;
            var cache = graph.PaymentLineImportRecords.Cache;
            var byCode = graph.PaymentLineImportRecords.Insert(new QUAVEROPaymentLineImport { CheckNbr = "C1", CheckAmount = 150m, InvoiceAmount = 100m, AppliedAmount = 0m, InvoiceNbr = "INV-1" });
            // Lower-case text still finds the customer: acme by its code here, beta supplies by
            // its name below.
            cache.UpdateFromUI<QUAVEROPaymentLineImport.customerFileDescription>(byCode, "acme");
            var byName = graph.PaymentLineImportRecords.Insert(new QUAVEROPaymentLineImport { CheckNbr = "C2", CheckAmount = 50m, InvoiceAmount = 50m });
            cache.UpdateFromUI<QUAVEROPaymentLineImport.customerFileDescription>(byName, "beta supplies");
            cache.UpdateFromUI<QUAVEROPaymentLineImport.customerFileDescription>(byName, null); // an empty column keeps the customer
            graph.Actions.PressSave();
            Assert.Equal(new int?[] { acme, beta }, graph.PaymentLineImportRecords.Select().RowCast<QUAVEROPaymentLineImport>().Select(l => l.CustomerID));

            graph.License.Current.IsLicensed = true;
            // The action moves the import rows into a new lockbox payment and opens it by throwing
            // a redirect whose graph holds that payment.
            var redirect = Assert.Throws<PXRedirectRequiredException>(() => graph.createNewLockboxPayment.Press());

            var payment = ((QUAVEROPaymentEntry)redirect.Graph).PaymentRecords.Current;
            Assert.Equal("LB000001", payment.RefNbr);
            var lines = PXSelect<QUAVEROPaymentLine>.Select(new PXGraph()).RowCast<QUAVEROPaymentLine>().ToList();
            // Both lines carry the new payment's LB000001 and match type M. CheckAmount becomes
            // CuryCheckAmount and InvoiceAmount becomes CuryInvoiceAmount: 150 and 100 for C1.
            Assert.Equal(new[] { ("LB000001", "C1", acme, "M", 150m, 100m, "INV-1"), ("LB000001", "C2", beta, "M", 50m, 50m, null) },
                lines.Select(l => (l.RefNbr, l.CheckNbr, l.CustomerID.Value, l.MatchType, l.CuryCheckAmount.Value, l.CuryInvoiceAmount.Value, l.InvoiceNbr)));
            // The import rows are deleted once moved.
            Assert.Empty(PXSelect<QUAVEROPaymentLineImport>.Select(new PXGraph()));
        }
    }
}
