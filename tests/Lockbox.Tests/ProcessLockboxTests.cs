/*
 * Tests the lockbox payment screen end to end on the test host. Schemas are saved through their
 * own maintenance screen, and Upload File then reads positional and delimited files with them.
 * Other tests seed a payment and check the screen's field events, totals, action visibility, BAI
 * line handling and licence gate. The Schema, F and A helpers build layouts in the
 * parent-before-child order the screen needs, and Upload wraps the dialog-then-redirect sequence.
 * Each test calls Setup first, and most read results back through a fresh graph so that saved
 * rows, not cached ones, are checked.
 */
using System;
using System.Linq;
using PX.Data;
using PX.Objects.AR;
using PX.SM;
using Xunit;

namespace Alvinix.LB.Tests
{
    /// <summary>Process Lockbox: Upload File, Document Lookup, the line and invoice rules, BAI lines and the licence.</summary>
    public class ProcessLockboxTests : HostTest
    {
        /// <summary>Saves a schema through its screen: record types with their fields, then accumulator actions.</summary>
        static int Schema(QUAVEROSchema header, (string RecType, bool Detail, QUAVEROSchemaField[] Fields)[] recTypes, params QUAVEROSchemaAction[] actions)
        {
            // Each record type is inserted before its fields, and each accumulator before its
            // actions, because a child row takes its parent keys from the row current in the graph
            // at insert time. SetupTests shows fields saved under record type 6 without that key
            // being set. Reordering these inserts would attach children to the wrong parent.
            var graph = PXGraph.CreateInstance<QUAVEROSchemaMaint>();
            var schema = graph.Schema.Insert(header);
            foreach (var (recType, detail, fields) in recTypes)
            {
                graph.SchemaRecType.Insert(new QUAVEROSchemaRecType { RecType = recType, IsDetail = detail });
                foreach (var f in fields) graph.SchemaField.Insert(f);
            }
            // Grouping by AccumId inserts each accumulator once, however many actions use it; the
            // positional schema gets accumulator 1 with three actions and accumulator 2 with two.
            foreach (var group in actions.GroupBy(a => a.AccumId))
            {
                graph.SchemaAccum.Insert(new QUAVEROSchemaAccum { AccumId = group.Key });
                foreach (var a in group) graph.SchemaAction.Insert(a);
            }
            graph.Actions.PressSave();
            // The id is read after the save; before it the schema carries a temporary negative id,
            // as SetupTests shows.
            return schema.SchemaId.Value;
        }

        /// <summary>
        /// The defaults describe a string field with no scale. Delimited layouts pass 0 for start
        /// and length, fields the screen disables for that layout type.
        /// </summary>
        static QUAVEROSchemaField F(int id, int start, int length, string mapping = null, string type = "S", int scale = 0, string format = "<default>") =>
            new QUAVEROSchemaField { FieldId = id, StartPos = start, Length = length, Mapping = mapping, DataType = type, Scale = scale, DateFormat = format };

        static QUAVEROSchemaAction A(int accum, string recType, string action, int? field = null) =>
            new QUAVEROSchemaAction { AccumId = accum, RecType = recType, Action = action, FieldID = field };

        /// <summary>A positional layout: header 1 (date, batch), detail 6 (check, amount, customer, invoice, amount), trailer 9 (total, count).</summary>
        static int PositionalSchema() => Schema(new QUAVEROSchema { SchemaCd = "POS", LayoutType = "P", StartPos = 1, Length = 1 },
            new[]
            {
                ("1", false, new[] { F(1, 1, 1), F(2, 2, 6, "PaymentDate", "D", format: "yyMMdd"), F(3, 8, 6, "BatchID") }),
                ("6", true, new[] { F(1, 1, 1), F(2, 2, 6, "CheckNbr"), F(3, 8, 8, "CuryCheckAmount", "N", 2), F(4, 16, 10, "CustomerFileDescription"),
                    F(5, 26, 8, "InvoiceNbr"), F(6, 34, 8, "CuryInvoiceAmount", "N", 2) }),
                ("9", false, new[] { F(1, 1, 1), F(2, 2, 8, null, "N", 2), F(3, 10, 2, null, "N") }),
            },
            A(1, "1", "R"), A(1, "6", "A", 6), A(1, "9", "T", 2), A(2, "6", "I"), A(2, "9", "T", 3));

        /// <summary>
        /// Traced through the positional schema: the header gives 241215 read as yyMMdd, which is
        /// 15 Dec 2024, and batch BATCH1. In each detail record, positions 2-7 give CHK001, and
        /// 8-15 give 00015000, which at scale 2 is 150.00. Positions 16-25 give ACME CORP, 26-33
        /// the invoice, and 34-41 the invoice amount, 100.00 and then 50.00. The trailer's 00015000
        /// (150.00) and 02 equal the sum of invoice amounts and the number of detail records, the
        /// values its T actions compare with accumulators 1 and 2.
        /// </summary>
        const string PositionalFile =
            "1241215BATCH1\r\n" +
            "6CHK00100015000ACME CORP INV1001 00010000\r\n" +
            "6CHK00100015000ACME CORP INV1002 00005000\r\n" +
            "90001500002\r\n";

        /// <summary>
        /// Stores the content as the uploaded file and pre-answers the upload dialog with OK, so
        /// the action runs without a prompt. It returns the redirect a successful upload raises to
        /// open the new payment; any other outcome fails the assertion.
        /// </summary>
        static PXRedirectRequiredException Upload(string content)
        {
            PutUploadedFile("lockbox.txt", content);
            var graph = PXGraph.CreateInstance<QUAVEROPaymentEntry>();
            graph.PaymentRecords.View.Answer = WebDialogResult.OK;
            return Assert.Throws<PXRedirectRequiredException>(() => graph.uploadBankFile.Press());
        }

        [Fact]
        public void Upload_File_makes_a_numbered_payment_with_a_line_per_detail_record()
        {
            Setup(PositionalSchema());
            int acme = Customer("ACME", "ACME CORP");

            var redirect = Upload(PositionalFile);

            var opened = (QUAVEROPaymentEntry)redirect.Graph;
            var payment = opened.PaymentRecords.Current;
            // The first upload takes LB000001, the start of the LOCKBOX sequence that SetupTests
            // checks.
            Assert.Equal("LB000001", payment.RefNbr);
            // A separate graph reloads the payment by reference, so the lines asserted are the
            // saved ones rather than the upload graph's cache.
            var reader = PXGraph.CreateInstance<QUAVEROPaymentEntry>();
            reader.PaymentRecords.Current = reader.PaymentRecords.Search<QUAVEROPayment.refNbr>("LB000001");
            var lines = reader.PaymentLines.Select().RowCast<QUAVEROPaymentLine>().ToList();
            Assert.Equal(new[] { ("INV1001", 100m), ("INV1002", 50m) }, lines.Select(l => (l.InvoiceNbr, l.CuryInvoiceAmount.Value)));
            // Header values (batch, date) and the detail record's check values are repeated on
            // every line, and the customer text ACME CORP resolves to the customer with that name.
            Assert.All(lines, l => Assert.Equal(("BATCH1", new DateTime(2024, 12, 15), "CHK001", 150m, acme, "ACME CORP", "X"),
                (l.BatchID, l.PaymentDate.Value, l.CheckNbr, l.CuryCheckAmount.Value, l.CustomerID.Value, l.CustomerFileDescription, l.MatchType)));
            // Both totals are 150: the invoice amounts 100+50, and the check amount of CHK001
            // counted once for its two lines.
            Assert.Equal((150m, 150m), (reader.PaymentRecords.Current.CuryTotal.Value, reader.PaymentRecords.Current.CuryCheckTotalAmount.Value));
            var file = (UploadFile)PXSelect<UploadFile>.Select(reader);
            // The uploaded file is stored and linked through the payment's note, so it stays
            // attached to the new document.
            Assert.Equal(file.FileID, ((NoteDoc)PXSelect<NoteDoc>.Select(reader)).FileID);
            Assert.Equal(payment.NoteID, ((NoteDoc)PXSelect<NoteDoc>.Select(reader)).NoteID);
            // The upload leaves nothing under its session key once it finishes.
            Assert.Null(System.Web.HttpContext.Current.Session[QUAVEROPaymentEntry.SessionKey]);
        }

        [Fact]
        public void Upload_File_reads_a_delimited_layout_with_quoted_and_empty_fields()
        {
            // IgnoreFirstRow skips the header row, so the single D row is the only record read.
            Setup(Schema(new QUAVEROSchema { SchemaCd = "CSV", LayoutType = "D", Delimiter = ",", StartPos = 1, IgnoreFirstRow = true },
                new[] { ("D", true, new[] { F(1, 0, 0), F(2, 0, 0, "CheckNbr"), F(3, 0, 0, "CuryCheckAmount", "N"), F(4, 0, 0, "CustomerFileDescription"),
                    F(5, 0, 0, "InvoiceNbr"), F(6, 0, 0, "PaymentDate", "D", format: "yyyyMMdd") }) }));
            int beta = Customer("BETA", "Beta Supplies");

            // The quoted "1,250.00" stays one field despite its comma and parses to 1250. The
            // empty fifth field becomes an empty invoice number rather than null. The lowercase
            // beta still resolves to the customer created as BETA.
            Upload("Type,Check,Amount,Customer,Invoice,Date\nD,C-77,\"1,250.00\",beta,,20241201\n");

            var lines = PXSelect<QUAVEROPaymentLine>.Select(new PXGraph()).RowCast<QUAVEROPaymentLine>().ToList();
            var line = Assert.Single(lines);
            Assert.Equal(("C-77", 1250m, beta, "", new DateTime(2024, 12, 1)), (line.CheckNbr, line.CuryCheckAmount.Value, line.CustomerID.Value, line.InvoiceNbr, line.PaymentDate.Value));
        }

        [Theory]
        [InlineData("6CHK00100015000ACME CORP INV1001 0001XX00", "File Format Error: Parser: Error Converting Number = Line #: 2  Field #: 5  Value: 0001XX00")]
        [InlineData("90009999900", "Action: Verification Test Failed - Line#: 2   Accumulator#: 1 = 0 Field#: 2 = 999.99")]
        [InlineData("900000000XX", "Action: File Format Error: Parser: Error Converting Number = Line #: 2  Field#: 3  Value: XX")]
        [InlineData("", "Parser: RecType not found - Line#: 2")]
        public void A_bad_line_fails_the_upload_with_its_line_number_and_saves_nothing(string badLine, string message)
        {
            Setup(PositionalSchema());

            PutUploadedFile("lockbox.txt", "1241215BATCH1\n" + badLine + "\n");
            var graph = PXGraph.CreateInstance<QUAVEROPaymentEntry>();
            graph.PaymentRecords.View.Answer = WebDialogResult.OK;
            var error = Assert.Throws<PXException>(() => graph.uploadBankFile.Press());

            Assert.Equal(message, error.Message);
            // A failed upload leaves neither a payment nor the stored file behind.
            Assert.Empty(PXSelect<QUAVEROPayment>.Select(new PXGraph()));
            Assert.Empty(PXSelect<UploadFile>.Select(new PXGraph()));
        }

        [Fact]
        public void Document_Lookup_adds_the_ticked_open_invoices_once_and_a_cancel_clears_it()
        {
            Setup();
            int acme = Customer("ACME", "ACME CORP");
            // Only INV-1 is both released and open; INV-2 has status C and INV-3 is unreleased, so
            // the lookup offers INV-1 alone.
            Invoice("INV-1", acme, 300m);
            Invoice("INV-2", acme, 100m, status: "C");
            Invoice("INV-3", acme, 100m, released: false);
            var graph = Payment();

            var offered = graph.DocumentsToSelect.Select().RowCast<ARInvoice>().ToList();
            Assert.Equal("INV-1", Assert.Single(offered).RefNbr);
            graph.DocumentsToSelect.Cache.UpdateFromUI<ARInvoice.selected>(offered[0], true);
            // Answering OK adds the ticked invoices to the matched grid.
            graph.DocumentsToSelect.View.Answer = WebDialogResult.OK;
            graph.documentLookup.Press();

            var matched = Assert.Single(graph.InvoiceMatched.Select().RowCast<QUAVEROPaymentInvoice>());
            Assert.Equal(("INV", "INV-1", 300m, acme, "ACME", "ACME CORP", new DateTime(2024, 11, 1), "Invoice INV-1"),
                (matched.DocType, matched.ARRefNbr, matched.DocBal.Value, matched.CustomerID.Value, matched.CustomerCD, matched.CustomerName, matched.DocDate.Value, matched.DocDesc));

            // Ticking an invoice already matched on this document is refused. The tick is undone
            // and the reference carries an error, so one invoice can't be matched twice.
            var again = graph.DocumentsToSelect.Select().RowCast<ARInvoice>().Single();
            graph.DocumentsToSelect.Cache.UpdateFromUI<ARInvoice.selected>(again, true);
            Assert.False(again.Selected == true);
            Assert.Equal("Invoice already used on this Lockbox Document.", graph.DocumentsToSelect.Cache.GetStateExt<ARInvoice.refNbr>(again).Error);

            // Cancel drops the pending ticks from the cache but keeps the rows matched earlier.
            graph.DocumentsToSelect.View.Answer = WebDialogResult.Cancel;
            graph.documentLookup.Press();
            Assert.Empty(graph.DocumentsToSelect.Cache.Updated);
            Assert.Single(graph.InvoiceMatched.Select());
        }

        [Fact]
        public void The_create_flags_exclude_each_other_and_a_tick_spreads_to_the_lines_of_its_check()
        {
            Setup();
            var graph = Payment(new QUAVEROPaymentLine { CheckNbr = "A" }, new QUAVEROPaymentLine { CheckNbr = "A" }, new QUAVEROPaymentLine { CheckNbr = "B" });
            var lines = graph.PaymentLines.Select().RowCast<QUAVEROPaymentLine>().ToList();
            var cache = graph.PaymentLines.Cache;

            // Ticking create payment on one line of check A ticks its sibling too; check B is
            // untouched.
            cache.UpdateFromUI<QUAVEROPaymentLine.createPayment>(lines[0], true);
            Assert.Equal(new bool?[] { true, true, false }, lines.Select(l => l.CreatePayment));

            // The create flags exclude each other: ticking pre-payment clears create payment on
            // both check A lines and spreads like it.
            cache.UpdateFromUI<QUAVEROPaymentLine.createPrePayment>(lines[0], true);
            Assert.Equal(new bool?[] { false, false, false }, lines.Select(l => l.CreatePayment));
            Assert.Equal(new bool?[] { true, true, false }, lines.Select(l => l.CreatePrePayment));

            cache.UpdateFromUI<QUAVEROPaymentLine.createPaymentApp>(lines[1], true);
            Assert.Equal(new[] { (true, false, false), (true, false, false), (false, false, false) },
                lines.Select(l => (l.CreatePaymentApp.Value, l.CreatePayment.Value, l.CreatePrePayment.Value)));

            // Selection spreads the same way; lines never touched keep null rather than false.
            cache.UpdateFromUI<QUAVEROPaymentLine.selected>(lines[2], true);
            Assert.Equal(new bool?[] { null, null, true }, lines.Select(l => l.Selected));
            cache.UpdateFromUI<QUAVEROPaymentLine.selected>(lines[0], true);
            Assert.Equal(new bool?[] { true, true, true }, lines.Select(l => l.Selected));

            // Only the matched line has its payment reference disabled. RowSelected is raised on
            // every line because field enablement is set in that event.
            lines[2].Matched = true;
            cache.Update(lines[2]);
            lines.ForEach(cache.RaiseRowSelected);
            Assert.Equal(new[] { true, true, false }, lines.Select(l => cache.GetStateExt<QUAVEROPaymentLine.paymentRefNbr>(l).Enabled));
        }

        [Fact]
        public void A_payment_reference_fills_the_amounts_from_the_payment_balance()
        {
            Setup();
            int acme = Customer("ACME", "ACME CORP");
            var payments = new PXGraph();
            payments.Caches[typeof(ARPayment)].Insert(new ARPayment { DocType = "PMT", RefNbr = "P1", CustomerID = acme, CuryDocBal = 80m, Status = "N" });
            payments.Caches[typeof(ARPayment)].Insert(new ARPayment { DocType = "PMT", RefNbr = "P2", CustomerID = acme, CuryDocBal = 500m, Status = "N" });
            payments.Actions.PressSave();
            var graph = Payment(new QUAVEROPaymentLine { CheckNbr = "A", CustomerID = acme, PaymentDocType = "PMT", CuryInvoiceAmount = 100m });
            var line = graph.PaymentLines.Select().RowCast<QUAVEROPaymentLine>().Single();
            var cache = graph.PaymentLines.Cache;

            // Payment amount is the payment's balance capped at the line's invoice amount, and
            // unapplied is the rest. P1 gives min(80,100)=80 and 100−80=20, and P2 gives
            // min(500,100)=100 and 0. An unknown reference gives 0 and leaves all 100 unapplied.
            // Applied always equals the payment amount here.
            line = (QUAVEROPaymentLine)cache.UpdateFromUI<QUAVEROPaymentLine.paymentRefNbr>(line, "P1");
            Assert.Equal((80m, 20m, 80m), (line.CuryPaymentAmount.Value, line.CuryUnappliedAmount.Value, line.CuryAppliedAmount.Value));
            line = (QUAVEROPaymentLine)cache.UpdateFromUI<QUAVEROPaymentLine.paymentRefNbr>(line, "P2");
            Assert.Equal((100m, 0m, 100m), (line.CuryPaymentAmount.Value, line.CuryUnappliedAmount.Value, line.CuryAppliedAmount.Value));
            line = (QUAVEROPaymentLine)cache.UpdateFromUI<QUAVEROPaymentLine.paymentRefNbr>(line, "NONE");
            Assert.Equal((0m, 100m, 0m), (line.CuryPaymentAmount.Value, line.CuryUnappliedAmount.Value, line.CuryAppliedAmount.Value));
        }

        [Fact]
        public void A_write_off_recomputes_the_balance_and_is_checked_against_the_customer_limit_on_save()
        {
            Setup();
            int acme = Customer("ACME", "ACME CORP", writeOffLimit: 5m);
            Invoice("INV-1", acme, 300m);
            var graph = Payment();
            var row = graph.InvoiceMatched.Insert(new QUAVEROPaymentInvoice { DocType = "INV", ARRefNbr = "INV-1", DocBal = 300m, PayAmount = 250m });
            var cache = graph.InvoiceMatched.Cache;
            // The write-off field's enabled state is set in RowSelected, so it is raised before
            // reading it.
            cache.RaiseRowSelected(row);
            Assert.True(cache.GetStateExt<QUAVEROPaymentInvoice.wOAmt>(row).Enabled);

            // The balance is recomputed from the write-off: 300−250−10=40.
            row = (QUAVEROPaymentInvoice)cache.UpdateFromUI<QUAVEROPaymentInvoice.wOAmt>(row, 10m);
            Assert.Equal(40m, row.DocBal);
            // The limit check runs on save and reports on the write-off field, here a 10 write-off
            // against ACME's limit of 5.
            graph.Actions.PressSave();
            Assert.Equal("The customer's write-off limit 10 has been exceeded.", cache.GetStateExt<QUAVEROPaymentInvoice.wOAmt>(row).Error);

            row = (QUAVEROPaymentInvoice)cache.UpdateFromUI<QUAVEROPaymentInvoice.wOAmt>(row, 5m);
            // The earlier error is cleared first, so the assertion after the next save sees only
            // that save's result, with 5 against a limit of 5.
            cache.RaiseExceptionHandling<QUAVEROPaymentInvoice.wOAmt>(row, null, null);
            graph.Actions.PressSave();
            Assert.Null(cache.GetStateExt<QUAVEROPaymentInvoice.wOAmt>(row).Error);
        }

        [Fact]
        public void The_totals_follow_the_lines()
        {
            Setup();
            // Check A is split into 300 (create payment) and 200 (applied 200) in batch B1. Check
            // D is 60 in batch B2, and check C is a 40 pre-payment.
            var graph = Payment(
                new QUAVEROPaymentLine { CheckNbr = "A", BatchID = "B1", BatchItemID = "1", CuryCheckAmount = 500m, CuryInvoiceAmount = 300m, CreatePayment = true },
                new QUAVEROPaymentLine { CheckNbr = "A", BatchID = "B1", BatchItemID = "1", CuryCheckAmount = 500m, CuryInvoiceAmount = 200m, CuryAppliedAmount = 200m },
                new QUAVEROPaymentLine { CheckNbr = "D", BatchID = "B2", BatchItemID = "1", CuryCheckAmount = 60m, CuryInvoiceAmount = 60m },
                new QUAVEROPaymentLine { CheckNbr = "C", CuryCheckAmount = 40m, CuryInvoiceAmount = 40m, CreatePrePayment = true });
            var payment = graph.PaymentRecords.Current;

            // Total sums invoice amounts, 300+200+60+40=600, and check total counts each check
            // once, 500+60+40=600. Payment create adds the create-payment and pre-payment lines,
            // 300+40=340. Payment and application is 340+200=540.
            Assert.Equal((600m, 600m, 340m, 200m, 200m, 540m),
                (payment.CuryTotal.Value, payment.CuryCheckTotalAmount.Value, payment.CuryPaymentCreateAmount.Value, payment.CuryAppliedAmount.Value,
                 payment.CuryAppPaymentCreateAmount.Value, payment.CuryPaymentAndApplicationAmount.Value));
            // The stored counterparts of the Cury totals hold the same values once saved.
            graph.Actions.PressSave();
            payment = PXSelect<QUAVEROPayment>.Select(new PXGraph());
            Assert.Equal((600m, 340m, 200m, 200m, 540m),
                (payment.Total.Value, payment.PaymentCreateAmount.Value, payment.AppliedAmount.Value, payment.AppPaymentCreateAmount.Value, payment.PaymentAndApplicationAmount.Value));
            payment = graph.PaymentRecords.Current;

            var line = graph.PaymentLines.Select().RowCast<QUAVEROPaymentLine>().First();
            graph.PaymentLines.Cache.UpdateFromUI<QUAVEROPaymentLine.createPayment>(line, false);
            Assert.Equal((40m, 240m), (payment.CuryPaymentCreateAmount.Value, payment.CuryPaymentAndApplicationAmount.Value));
            // Deleting the last line, check C, removes its 40 from the total: 600−40=560.
            graph.PaymentLines.Cache.Delete(graph.PaymentLines.Select().RowCast<QUAVEROPaymentLine>().Last());
            Assert.Equal(560m, payment.CuryTotal.Value);
        }

        [Fact]
        public void Upload_File_shows_only_with_the_file_schema_and_Document_Lookup_once_the_payment_is_saved()
        {
            Setup();
            var graph = PXGraph.CreateInstance<QUAVEROPaymentEntry>();
            // A new unsaved payment, with the file schema preference not yet on, hides Upload File
            // and disables Document Lookup.
            var payment = graph.PaymentRecords.Insert(new QUAVEROPayment());
            graph.PaymentRecords.Cache.RaiseRowSelected(payment);
            Assert.Equal((false, false), (graph.uploadBankFile.GetVisible(), graph.documentLookup.GetEnabled()));

            // Saving and turning the file schema preference on enables both; RowSelected is raised
            // again because visibility is set there.
            graph.Actions.PressSave();
            graph.QUAVEROSetup.Current.EnableFileSchema = true;
            graph.PaymentRecords.Cache.RaiseRowSelected(payment);
            Assert.Equal((true, true), (graph.uploadBankFile.GetVisible(), graph.documentLookup.GetEnabled()));
        }

        [Fact]
        public void BAI_lines_fill_the_header_values_and_add_a_line_per_detail_record()
        {
            Setup();
            var graph = PXGraph.CreateInstance<QUAVEROPaymentEntry>();
            graph.PaymentRecords.Insert(new QUAVEROPayment());
            // The same object is passed to every ProcessLine call, carrying values from earlier
            // records into the lines later records add, so the file, batch and remittance records
            // must come first.
            var bai = new QUAVEROSharedClasses.CWLBBAIFile();
            string file = "101 ORIGIN0001ORIGIN0001241215", batch = "5001   LOCKBOX",
                remittance = "6000000000001255002100002100000000123456CHK0000042ACME CORP";

            // The file header is accepted only at its own length: a batch record and the same
            // header padded with 60 spaces are both rejected.
            Assert.True(graph.IsFirstLineValid(file));
            Assert.False(graph.IsFirstLineValid(batch) || graph.IsFirstLineValid(file + new string(' ', 60)));
            Assert.True(graph.IsLineRecordTypeValid(remittance) && !graph.IsLineRecordTypeValid("3xx"));
            Assert.True(graph.ProcessLine(file, bai) && graph.ProcessLine(batch, bai) && graph.ProcessLine(remittance, bai));
            // Each invoice record adds a line with its item number and invoice. 00000010000
            // becomes 100.00, and a record with no amount gives 0.
            Assert.True(graph.ProcessLine("4001001    INV-1001  00000010000", bai));
            Assert.True(graph.ProcessLine("4001002    INV-1002", bai));
            // A remittance record that is too short returns false rather than throwing.
            Assert.False(graph.ProcessLine("6 short", bai));

            var lines = graph.PaymentLines.Select().RowCast<QUAVEROPaymentLine>().ToList();
            Assert.Equal(new[] { ("001", "INV-1001", 100m), ("002", "INV-1002", 0m) }, lines.Select(l => (l.BatchItemID, l.InvoiceNbr, l.CuryInvoiceAmount.Value)));
            // Every line repeats the batch, customer text, routing, account and check values read
            // before it, with a check amount of 125.50.
            Assert.All(lines, l => Assert.Equal(("001", "ACME CORP", "021000021", "00000000123456", "CHK0000042", 125.50m),
                (l.BatchID, l.CustomerFileDescription, l.ABART, l.AcctNbr, l.CheckNbr, l.CuryCheckAmount.Value)));
        }

        [Fact]
        public void Without_a_licence_the_licensed_actions_change_nothing_and_the_reference_shows_why()
        {
            Setup();
            int acme = Customer("ACME", "ACME CORP");
            Invoice("INV-1", acme, 100m);
            // The line names ACME and INV-1, so any matching, linking or payment processing would
            // change it or create rows.
            var graph = Payment(new QUAVEROPaymentLine { CheckNbr = "A", CustomerFileDescription = "ACME", InvoiceNbr = "INV-1", CuryInvoiceAmount = 100m, CuryCheckAmount = 100m });
            var line = graph.PaymentLines.Select().RowCast<QUAVEROPaymentLine>().Single();
            line.Selected = true;
            // A copy is taken before the actions so the line can be compared afterwards.
            var before = graph.PaymentLines.Cache.CreateCopy(line);

            // Every licensed action is pressed; none may change the line, match an invoice or
            // create a payment.
            foreach (var action in new PXAction[] { graph.autoMatchCustomers, graph.autoMatchInvoices, graph.manuallyLink, graph.manuallyUnLink, graph.processPayments })
                action.Press();

            Assert.False(graph.License.Current.IsLicensed);
            Assert.Equal(before, graph.PaymentLines.Cache.CreateCopy(line), new Comparer());
            Assert.Empty(graph.InvoiceMatched.Select());
            Assert.Empty(PXSelect<ARPayment>.Select(new PXGraph()));
            // RowSelected puts the licence error on the payment's reference field.
            graph.PaymentRecords.Cache.RaiseRowSelected(graph.PaymentRecords.Current);
            Assert.Equal("No valid Lockbox license key was found, please correct.", graph.PaymentRecords.Cache.GetStateExt<QUAVEROPayment.refNbr>(graph.PaymentRecords.Current).Error);
        }

        /// <summary>
        /// Compares two lines property by property, skipping byte arrays, since object.Equals
        /// compares arrays by reference and copied values would differ. The constant hash is
        /// consistent with any Equals.
        /// </summary>
        class Comparer : System.Collections.Generic.IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) => typeof(QUAVEROPaymentLine).GetProperties().All(p => object.Equals(p.GetValue(a), p.GetValue(b)) || p.PropertyType == typeof(byte[]));
            public int GetHashCode(object o) => 0;
        }
    }
}
