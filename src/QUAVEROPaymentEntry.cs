/*
 * Loads bank lockbox files into a payment header with detail lines, matches those lines to
 * customers and open AR documents, and turns them into AR payments, prepayments or payment
 * applications. UploadBankFile parses the file through a configurable schema into
 * QUAVEROPaymentLine rows. AutoMatchCustomers, AutoMatchInvoices, ManuallyLink and ManuallyUnLink
 * then fill CustomerID, build QUAVEROPaymentInvoice rows and tie lines and invoices together under
 * a shared four-digit CheckLink. ProcessPayments creates the AR documents through ARPaymentEntry,
 * marks the lines PaymentProcessed, and completes the header once no unprocessed line is left. The
 * matching, linking and processing actions do nothing unless License.Current.IsLicensed is true,
 * and the event handlers keep header totals, the per-check create flags and the invoice display
 * fields in step.
 */
using AlvinixLicensing;
using Alvinix.LB.Common;
using PX.Common;
using PX.Data;
using PX.Data.BQL;
using PX.Data.BQL.Fluent;
using PX.Objects.AR;
using PX.Objects.CA;
using PX.Objects.CR;
using PX.Objects.CS;
using PX.SM;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Web;
using static Alvinix.LB.QUAVEROSharedClasses;

namespace Alvinix.LB
{
  /// <summary>
  /// This class is used for the screen CW304010 - Process Lockbox
  /// </summary>
  public class QUAVEROPaymentEntry : PXGraph<QUAVEROPaymentEntry, QUAVEROPayment>
  {
    #region Public Properties

    /// <summary>
    /// Session key under which the upload dialog leaves the file's FileInfo; UploadBankFile reads
    /// the entry once and removes it.
    /// </summary>
    public const string SessionKey = "419BE88A-03D7-47C3-A7AB-3B259935F0C2";

    #endregion

    #region Selects

    /// <summary>
    /// Single filter row whose IsLicensed is filled by the RowInserting handler the first time
    /// License.Current is read; the actions and the header RowSelected handler test it.
    /// </summary>
    public PXFilter<QUAVEROLicense> License;
    /// <summary>
    /// Primary header view; its Current supplies refNbr to the FromCurrent conditions of
    /// PaymentLines and InvoiceMatched, so every line or invoice query is scoped to the open
    /// payment.
    /// </summary>
    [PXViewName(QUAVEROMessages.QUAVEROFriendlyViewName.CWLBPAYMENT)]
    public PXSelect<QUAVEROPayment> PaymentRecords;

    /// <summary>
    /// Detail lines of the current payment in line order; most methods re-run this select and
    /// filter the rows in memory with LINQ rather than with BQL.
    /// </summary>
    [PXFilterable]
    [PXViewName(QUAVEROMessages.QUAVEROFriendlyViewName.CWLBPAYMENT_LINES)]
    public FbqlSelect<SelectFromBase<QUAVEROPaymentLine, TypeArrayOf<IFbqlJoin>.Empty>.
      Where<QUAVEROPaymentLine.refNbr.IsEqual<QUAVEROPayment.refNbr.FromCurrent>>.
      Order<By<QUAVEROPaymentLine.lineNbr.Asc>>, QUAVEROPaymentLine>.View PaymentLines;

    /// <summary>
    /// AR documents picked for matching on the current payment, one row per document, carrying
    /// PayAmount, DocBal, CheckLink, Matched and the write-off fields.
    /// </summary>
    [PXFilterable]
    [PXViewName(QUAVEROMessages.QUAVEROFriendlyViewName.CWLBINVOICE_MATCHED)]
    public FbqlSelect<SelectFromBase<QUAVEROPaymentInvoice, TypeArrayOf<IFbqlJoin>.Empty>.
      Where<QUAVEROPaymentInvoice.refNbr.IsEqual<QUAVEROPayment.refNbr.FromCurrent>>, QUAVEROPaymentInvoice>.View InvoiceMatched;

    /// <summary>
    /// Lookup source for DocumentLookup listing released AR invoices that are not closed; the
    /// Selected flags the user ticks are read back from this cache's Updated rows in
    /// InsertDocument.
    /// </summary>
    [PXCopyPasteHiddenView]
    [PXFilterable]
    public FbqlSelect<SelectFromBase<ARInvoice, TypeArrayOf<IFbqlJoin>.Empty>.
    Where<ARInvoice.released.IsEqual<True>.
      And<ARInvoice.status.IsNotEqual<ARDocStatus.closed>>>, ARInvoice>.View DocumentsToSelect;
    
    /// <summary>
    /// AR preferences, read by GetInvoiceNbrWithLeadingZeros to find the invoice and
    /// credit/adjustment numbering IDs.
    /// </summary>
    public PXSetup<ARSetup> ARSetup;
    /// <summary>
    /// Lockbox preferences: fileLayoutSchema selects the schema rows used for parsing, and
    /// EnableFileSchema controls whether the upload button is shown.
    /// </summary>
    public PXSetup<QUAVEROSetup> QUAVEROSetup;
    #endregion

    #region Actions

    /// <summary>
    /// Each action field is bound by name to the handler method of the same name below.
    /// </summary>
    public PXAction<QUAVEROPayment> autoMatchInvoices;
    public PXAction<QUAVEROPayment> autoMatchCustomers;
    public PXAction<QUAVEROPayment> manuallyLink;
    public PXAction<QUAVEROPayment> manuallyUnLink;
    public PXAction<QUAVEROPayment> processPayments;
    public PXAction<QUAVEROPayment> uploadBankFile;
    public PXAction<QUAVEROPayment> documentLookup;
    public PXAction<QUAVEROPayment> insertDocument;
    public PXAction<QUAVEROPayment> createCustomerDocument;
    public PXAction<QUAVEROPayment> createCustomerUnappliedPayment;

    /// <summary>
    /// This button will match invoices to lines in payemnt entry zone.
    /// </summary>
    [PXUIField(DisplayName = "Auto Match Invoices", MapEnableRights = PXCacheRights.Select, MapViewRights = PXCacheRights.Select)]
    [PXButton(Category = "Matching", DisplayOnMainToolbar = true, OnClosingPopup = PXSpecialButtonType.Cancel)]
    public virtual void AutoMatchInvoices()
    {
      /// License verification
      if (License.Current.IsLicensed == false)
      {
        return;
      }

      // One entry per trimmed check number, holding the customer of the first invoice found for
      // that check and the invoices grouped under it; later lines of the same check pass that
      // customer into the searches.
      List<QUAVEROChecksWithARInvoice> checksMatchedWithARInvoice = new List<QUAVEROChecksWithARInvoice>();

      // Only lines that are neither matched nor already carrying a CheckLink take part, so earlier
      // links are never disturbed by an automatic run.
      var arDocumentLines = PaymentLines.
                            Select().
                            RowCast<QUAVEROPaymentLine>().
                            Where(e => e.Matched == false && e.CheckLink == null);

      ARInvoice foundDoc = null;
      // Invoices found so far in this run; the search methods consult it so that a second line
      // hitting the same invoice does not overwrite its CuryInvoiceAmount again.
      List<ARInvoice> arInvoiceFoundList = new List<ARInvoice>();

      foreach (QUAVEROPaymentLine lockRow in arDocumentLines)
      {
        // The group for this line is looked up by trimmed check number; it is null for the first
        // line of a check, and the search then falls back to the line's own CustomerID.
        QUAVEROChecksWithARInvoice checkWithInvoices = checksMatchedWithARInvoice.Find(delegate(QUAVEROChecksWithARInvoice x) { return x.CheckNbr == lockRow.CheckNbr?.Trim(); });

        // The searches change InvoiceNbr, OrigInvoiceNbr, CustomerID and CuryInvoiceAmount on this
        // copy, and the copy is written back once a document is found.
        QUAVEROPaymentLine lockRowCopy = PaymentLines.Cache.CreateCopy(lockRow) as QUAVEROPaymentLine;

        // Matching by invoice number comes first, since it tries several spellings and can fix the
        // line's customer; matching by amount is only the fallback when no number matches.
        foundDoc = SearchARInvoiceByInvoiceNumber(PaymentLines.Cache, lockRowCopy, checkWithInvoices?.CustomerID, arInvoiceFoundList);
        if (foundDoc == null)
        {
          foundDoc = SearchARInvoiceByAmount(lockRowCopy, checkWithInvoices?.CustomerID, arInvoiceFoundList);
        }

        if (foundDoc != null)
        {
          if (!arInvoiceFoundList.Contains(foundDoc))
            arInvoiceFoundList.Add(foundDoc);

          // Only lines for which a document was found are written back here; a line with no match
          // keeps its cached values.
          PaymentLines.Cache.Update(lockRowCopy);
          // The first hit for a check starts the group with that document's customer. Later hits
          // join only when the customer is the same, so for check 1001 finding INV1 of customer A
          // and then INV2 of customer B gives a group holding INV1 alone.
          if (checkWithInvoices == null)
          {
            checkWithInvoices = new QUAVEROChecksWithARInvoice(lockRowCopy.CheckNbr?.Trim(), foundDoc.CustomerID);
            checksMatchedWithARInvoice.Add(checkWithInvoices);
            checkWithInvoices.Invoices.Add(foundDoc);
          } else if (checkWithInvoices.CustomerID == foundDoc.CustomerID)
          {
            checkWithInvoices.Invoices.Add(foundDoc);
          }
        }

      }
      // Second pass, one check at a time: make sure every grouped invoice has a selected
      // InvoiceMatched row, select that check's unmatched lines, then link them.
      foreach (QUAVEROChecksWithARInvoice checkWithInvoices in checksMatchedWithARInvoice)
      {
        foreach (ARInvoice invoiceRow in checkWithInvoices.Invoices)
        {
          // Existing rows are found by reference number only, not by document type.
          var arDocumentInvoiceRow = InvoiceMatched.
                               Select().
                               RowCast<QUAVEROPaymentInvoice>().
                               Where(e => e.ARRefNbr == invoiceRow.RefNbr).
                               FirstOrDefault();

          if (arDocumentInvoiceRow == null)
          {
            // A document not yet in the grid is built here with its type, number and current
            // balance as DocBal, then handed to the Update below; the RowInserted/RowUpdated
            // handlers fill the customer and document details.
            arDocumentInvoiceRow = (QUAVEROPaymentInvoice)InvoiceMatched.Cache.CreateInstance();

            arDocumentInvoiceRow.DocType = invoiceRow.DocType;
            arDocumentInvoiceRow.ARRefNbr = invoiceRow.RefNbr;
            arDocumentInvoiceRow.DocBal = invoiceRow.CuryDocBal;
          } else
          {
            // An existing row loses its old CheckLink so LinkLinesWithInvoices can stamp the link
            // number it chooses for this check.
            arDocumentInvoiceRow.CheckLink = null;
          }

          arDocumentInvoiceRow.Selected = true;
          
          InvoiceMatched.Cache.Update(arDocumentInvoiceRow);
        }
        // The stored CheckNbr of each line is compared with the trimmed group key, and lines
        // already matched are skipped.
        var arDocumentLinesSel = PaymentLines.
                           Select().
                           RowCast<QUAVEROPaymentLine>().
                           Where(e => e.CheckNbr == checkWithInvoices.CheckNbr?.Trim() && e.Matched == false);

        foreach (QUAVEROPaymentLine line in arDocumentLinesSel)
        {
          line.Selected = true;
          PaymentLines.Cache.Update(line);
        }
        // Called once per check; LinkLinesWithInvoices clears Selected on every line and invoice
        // at its end, so each call only sees the rows selected for the current check.
        LinkLinesWithInvoices();
      }
      
    }

    /// <summary>
    /// This button will match customer to lines in payemnt entry zone.
    /// </summary>
    [PXUIField(DisplayName = "Auto Match Customers", MapEnableRights = PXCacheRights.Select, MapViewRights = PXCacheRights.Select)]
    [PXButton(Category = "Matching", OnClosingPopup = PXSpecialButtonType.Cancel)]
    public virtual void AutoMatchCustomers()
    {
      /// License verification
      if (License.Current.IsLicensed == false)
      {
        return;
      }

      // Only unmatched lines that still have no customer are considered.
      var arDocumentLines = PaymentLines.
                            Select().
                            RowCast<QUAVEROPaymentLine>().
                            Where(e => e.Matched == false && !e.CustomerID.HasValue);

      foreach (QUAVEROPaymentLine lockRow in arDocumentLines)
      {
        QUAVEROPaymentLine lockRowCopy = PaymentLines.Cache.CreateCopy(lockRow) as QUAVEROPaymentLine;
        // First source of the customer: a lockbox profile keyed by bank account and routing
        // number, which leads to a customer payment method.
        UpdateCustomerByAccountAndRouteNumber(lockRowCopy);
        PaymentLines.Cache.Update(lockRowCopy);
        // Second source, used only when the profile gave nothing: the first customer whose account
        // name begins with the file's description, via a LIKE pattern with a trailing %.
        if (!lockRowCopy.CustomerID.HasValue && !string.IsNullOrEmpty(lockRow.CustomerFileDescription))
        {
          // For description "ACME" the pattern is "ACME%", which would also match "ACME Holdings";
          // the first row returned wins.
          Customer customer = PXSelect<Customer, Where<Customer.acctName, Like<Required<Customer.acctName>>>>.Select(this, lockRow.CustomerFileDescription+"%").FirstOrDefault();
          if (customer != null && lockRow.CheckLink == null)
          {
            lockRowCopy.CustomerID = customer.BAccountID;
            PaymentLines.Cache.Update(lockRowCopy);
          }

        }
      }
      // Unlike AutoMatchInvoices, this action saves its changes at once.
      Actions.PressSave();
    }

    /// <summary>
    /// This button will match lines and invoices.
    /// </summary>
    [PXUIField(DisplayName = "Manually Link", MapEnableRights = PXCacheRights.Select, MapViewRights = PXCacheRights.Select)]
    [PXButton(Category = "Linking", DisplayOnMainToolbar = true, OnClosingPopup = PXSpecialButtonType.Cancel)]
    public virtual void ManuallyLink()
    {
      /// License verification
      if (License.Current.IsLicensed == false)
      {
        return;
      }

      // Manual mode (auto = false) links every selected line to every selected invoice without
      // requiring amounts or numbers to agree, and with a single selected line spreads its
      // remaining check amount over the invoices.
      LinkLinesWithInvoices(false);
    }

    /// <summary>
    /// This button will unmatch lines and invoices.
    /// </summary>
    [PXUIField(DisplayName = "Manually UnLink", MapEnableRights = PXCacheRights.Select, MapViewRights = PXCacheRights.Select)]
    [PXButton(Category = "Linking", OnClosingPopup = PXSpecialButtonType.Cancel)]
    public virtual void ManuallyUnLink()
    {
      /// License verification
      if (License.Current.IsLicensed == false)
      {
        return;
      }

      // Only selected lines not yet turned into AR documents are unlinked; processed lines stay
      // linked.
      var lPaymentMatchedAndSelected = PaymentLines.
                            Select().
                            RowCast<QUAVEROPaymentLine>().
                            Where(e => e.Selected == true && e.PaymentProcessed == false);

      // Every selected invoice row is unlinked, whatever its CheckLink.
      var lInvoicesMatchedAndSelected = InvoiceMatched.
                            Select().
                            RowCast<QUAVEROPaymentInvoice>().
                            Where(e => e.Selected == true);

      foreach (QUAVEROPaymentLine line in lPaymentMatchedAndSelected)
      {
        QUAVEROPaymentLine lineCopy = (QUAVEROPaymentLine)PaymentLines.Cache.CreateCopy(line);
        lineCopy.Matched = false;
        lineCopy.MatchType = CWLBIDs.QUAVEROMatchType.NOT_MATCHED;
        lineCopy.CheckLink = null;
        lineCopy.Selected = false;
        // Amounts go back to what the PaymentRefNbr handler sets: for invoice 100 and payment 40,
        // unapplied becomes 60 and applied 40.
        lineCopy.CuryUnappliedAmount = lineCopy.CuryInvoiceAmount - lineCopy.CuryPaymentAmount;
        lineCopy.CuryAppliedAmount = lineCopy.CuryPaymentAmount;
        PaymentLines.Update(lineCopy);
      }

      foreach (QUAVEROPaymentInvoice invoice in lInvoicesMatchedAndSelected)
      {
        // The AR document is read again so DocBal returns to its live balance and PayAmount to
        // zero.
        ARInvoice arInvoice = PXSelect<ARInvoice, Where<ARInvoice.docType, Equal<Required<ARInvoice.docType>>, And<ARInvoice.refNbr, Equal<Required<ARInvoice.refNbr>>>>>.Select(this, invoice.DocType, invoice.ARRefNbr);

        QUAVEROPaymentInvoice invoiceCopy = (QUAVEROPaymentInvoice)InvoiceMatched.Cache.CreateCopy(invoice);
        invoiceCopy.Matched = false;
        invoiceCopy.Selected = false;
        invoiceCopy.CheckLink = null;
        invoiceCopy.DocBal = arInvoice.CuryDocBal;
        invoiceCopy.PayAmount = 0m;

        InvoiceMatched.Update(invoiceCopy);
      }
    }

    /// <summary>
    /// This button will create Payments
    /// </summary>
    [PXUIField(DisplayName = "Process Payments", MapEnableRights = PXCacheRights.Select, MapViewRights = PXCacheRights.Select)]
    [PXButton(CommitChanges = true, Category = "Processing", DisplayOnMainToolbar = true, OnClosingPopup = PXSpecialButtonType.Cancel)]
    public virtual IEnumerable ProcessPayments(PXAdapter adapter)
    {
      // Pending edits are saved first because the work runs on a fresh graph instance that reads
      // rows from the database.
      if (this.IsDirty)
        this.Actions.PressSave();

      if (License.Current.IsLicensed == true)
      {
        // A separate graph does the work inside the long operation; copying the Current rows makes
        // its FromCurrent views resolve to the same payment.
        QUAVEROPaymentEntry nGraph = CreateInstance<QUAVEROPaymentEntry>();
        nGraph.PaymentLines.Current = this.PaymentLines.Current;
        nGraph.PaymentRecords.Current = this.PaymentRecords.Current;
        PXLongOperation.StartOperation(this, delegate ()
        {
          // Lines need a customer and must not be processed yet; lines without a customer are
          // never turned into documents and keep the header from completing.
          var lPaymentApplication = nGraph.PaymentLines.Select().RowCast<QUAVEROPaymentLine>().
              Where(e => e.CustomerID != null && e.PaymentProcessed == false);
          if (lPaymentApplication != null)
          {
            // Applications run first, then prepayments, then plain payments, each picking lines by
            // its own create flag.
            var lPaymentToProcess = lPaymentApplication.
              Where(e => e.CreatePaymentApp == true);
            nGraph.CreateUpdatePaymentApplication(lPaymentToProcess);

            var lPrepaymentToProcess = lPaymentApplication.
              Where(e => e.CreatePrePayment == true);
            nGraph.CreatePrePayment(lPrepaymentToProcess);

            var lPaymentsToProcess = lPaymentApplication.
              Where(e => e.CreatePayment == true);
            nGraph.CreatePayment(lPaymentsToProcess);
            // Remainder counts every unprocessed line of the payment, not just the candidates;
            // only at zero is the header set COMPLETED and saved.
            int Remainder = nGraph.PaymentLines.Select().RowCast<QUAVEROPaymentLine>().
                Where(e => e.PaymentProcessed == false).Count();
            if (Remainder == 0)
            {
              QUAVEROPayment row = (QUAVEROPayment)nGraph.PaymentRecords.Cache.CreateCopy(nGraph.PaymentRecords.Current);
              row.Status = CWLBIDs.QUAVEROStatusPayment.COMPLETED;
              nGraph.PaymentRecords.Update(row);
              nGraph.Actions.PressSave();
            }
          }

          return;

        });
      }
      return adapter.Get();
    }

    /// <summary>
    /// This button will upload the payments
    /// </summary>
    [PXUIField(DisplayName = "Upload File", MapEnableRights = PXCacheRights.Select, MapViewRights = PXCacheRights.Select, Visible = true)]
    [PXButton(Category = "Processing")]
    public virtual IEnumerable UploadBankFile(PXAdapter adapter)
    {
      // AskExt opens the upload dialog on the header view; only OK continues.
      if (PaymentRecords.AskExt() == WebDialogResult.OK)
      {
        /// prepare the graph
        QUAVEROPaymentEntry nGraph = CreateInstance<QUAVEROPaymentEntry>();

        /// use a simple session variable to pass the FileInfo object
        PX.SM.FileInfo info = PXContext.SessionTyped<PXSessionStatePXData>().FileInfo[SessionKey];
        // The session entry is removed right after reading, so a later upload cannot pick up the
        // same file.
        HttpContext.Current.Session.Remove(SessionKey);


        PXLongOperation.StartOperation(this, delegate ()
        {
          // The schema header, record types, fields and actions all come from the schema set in
          // QUAVEROSetup.fileLayoutSchema and are read once before parsing starts.
          QUAVEROSchema item = SelectFrom<QUAVEROSchema>.Where<QUAVEROSchema.schemaId.IsEqual<QUAVEROSetup.fileLayoutSchema.FromCurrent>>.View.Select(nGraph);
          List<QUAVEROSchemaRecType> lsrt = SelectFrom<QUAVEROSchemaRecType>.Where<QUAVEROSchemaRecType.schemaId.IsEqual<QUAVEROSetup.fileLayoutSchema.FromCurrent>>.View.Select(nGraph).RowCast<QUAVEROSchemaRecType>().ToList();
          List<QUAVEROSchemaField> lsf = SelectFrom<QUAVEROSchemaField>.Where<QUAVEROSchemaField.schemaId.IsEqual<QUAVEROSetup.fileLayoutSchema.FromCurrent>>.View.Select(nGraph).RowCast<QUAVEROSchemaField>().ToList();
          List<QUAVEROSchemaAction> lsa = SelectFrom<QUAVEROSchemaAction>.Where<QUAVEROSchemaAction.schemaId.IsEqual<QUAVEROSetup.fileLayoutSchema.FromCurrent>>.View.Select(nGraph).RowCast<QUAVEROSchemaAction>().ToList();

          // Header insert, file save, note link, line inserts and the final save share one
          // transaction; pts.Complete is reached only when every line has parsed, so any
          // PXException thrown while parsing leaves none of it committed.
          using (PXTransactionScope pts = new PXTransactionScope())
          {
            // An empty header is inserted, marked Inserted and saved first, so it exists before
            // the file is attached to its notes.
            nGraph.PaymentRecords.Insert(new QUAVEROPayment());
            nGraph.PaymentRecords.Cache.SetStatus(nGraph.PaymentRecords.Current, PXEntryStatus.Inserted);
            nGraph.Actions.PressSave();

            //save back the file
            PXGraph.CreateInstance<UploadFileMaintenance>().SaveFile(info, FileExistsAction.CreateVersion);

            // The saved file's UID is attached to the new header's notes, keeping the source file
            // with the payment record.
            PXNoteAttribute.SetFileNotes(nGraph.PaymentRecords.Cache, nGraph.PaymentRecords.Cache.Current, new System.Guid[] { info.UID.Value });
            using (System.IO.StreamReader sr = new System.IO.StreamReader(new MemoryStream(info.BinData)))
            {
              QUAVEROParsing parser = new QUAVEROParsing(item, lsrt, lsf, lsa);

              string line;
              // Twenty accumulators addressed by the schema actions' AccumId; slot 0 is the
              // running line count that every error message reports, so actions using slot 0
              // change those numbers too.
              decimal[] accum = new decimal[20];

              // One buffer row collects mapped values over successive file records and is inserted
              // only at a detail record, so values from non-detail records reach the detail lines
              // that follow them.
              QUAVEROPaymentLine row = new QUAVEROPaymentLine();

              // With IgnoreFirstRow the first line is read and discarded before the loop, and it
              // is not counted in accum[0].
              if (item.IgnoreFirstRow == true)
                  line = sr.ReadLine();

              while ((line = sr.ReadLine()) != null)
              {
                accum[0]++;

                try
                {
                  // After parse, Fields[i] and SchemaField[i] line up by position, and the
                  // SchemaAction and SchemaRecord lists belong to the record just read; any parse
                  // failure is reported with its line number.
                  parser.parse(line);
                }
                catch (Exception e)
                {
                  throw new PXException(PXMessages.LocalizeFormat(QUAVEROMessages.QUAVEROError.PARSE_ERROR, e.Message, accum[0]));
                }

                // A line with more fields than the schema defines is rejected, with the first
                // extra field's position and text in the message.
                for (int i = 0; i < parser.Fields.Count(); i++)
                {
                  if (i >= parser.SchemaField.Count)
                  {
                    throw new PXException(PXMessages.LocalizeFormat(QUAVEROMessages.QUAVEROError.PARSE_ERROR_EXTRAFIELDS, accum[0], i, parser.Fields[i]));
                  }
                  else if (parser.SchemaField[i].Mapping != null)
                  {
                    // Mapping names the QUAVEROPaymentLine field to fill; NUMBER and DATE values
                    // go through the parser's converters by FieldId, STRING takes the trimmed raw
                    // text, and other data types are ignored.
                    switch (parser.SchemaField[i].DataType)
                    {
                      case CWLBIDs.QUAVERODataType.NUMBER:
                        try { nGraph.PaymentLines.Cache.SetValue(row, parser.SchemaField[i].Mapping, parser.GetNumberValue((int)parser.SchemaField[i].FieldId)); }
                        catch (Exception e) { throw new PXException(PXMessages.LocalizeFormat(QUAVEROMessages.QUAVEROError.PARSE_ERROR_FIELDFORMAT, e.Message, accum[0], i, parser.Fields[i])); }
                        break;
                      case CWLBIDs.QUAVERODataType.DATE:
                        try { nGraph.PaymentLines.Cache.SetValue(row, parser.SchemaField[i].Mapping, parser.GetDateValue((int)parser.SchemaField[i].FieldId)); }
                        catch (Exception e) { throw new PXException(PXMessages.LocalizeFormat(QUAVEROMessages.QUAVEROError.PARSE_ERROR_FIELDFORMAT, e.Message, accum[0], i, parser.Fields[i])); }
                        break;
                      case CWLBIDs.QUAVERODataType.STRING:
                        try { nGraph.PaymentLines.Cache.SetValue(row, parser.SchemaField[i].Mapping, parser.Fields[i].Trim()); }
                        catch (Exception e) { throw new PXException(PXMessages.LocalizeFormat(QUAVEROMessages.QUAVEROError.PARSE_ERROR_FIELDFORMAT, e.Message, accum[0], i, parser.Fields[i])); }
                        break;
                      default:
                        break;
                    }
                    // A field mapped to CustomerFileDescription also sets CustomerID on the buffer
                    // row, and sets it to null when no customer is found, replacing any earlier
                    // value.
                    if (parser.SchemaField[i].Mapping == "CustomerFileDescription")
                    {
                      // Either an exact account CD or an account name starting with the text
                      // matches; the first row returned is used.
                      Customer customer = SelectFrom<Customer>.
                        Where<Customer.acctCD.IsEqual<P.AsString>.
                        Or<Customer.acctName.IsLike<P.AsString>>>.View.Select(nGraph,parser.Fields[i].Trim(),parser.Fields[i].Trim() + "%").FirstOrDefault();
                      nGraph.PaymentLines.Cache.SetValue<QUAVEROPaymentLine.customerID>(row, customer?.BAccountID);
                    }
                  }
                }

                // Actions run after the fields are mapped: INCREMENT adds 1, RESET sets 0, ADD
                // adds a numeric field, and TEST checks an accumulator against a control value in
                // the file.
                foreach (QUAVEROSchemaAction action in parser.SchemaAction)
                {
                  switch (action.Action)
                  {
                    case CWLBIDs.QUAVEROAction.INCREMENT:
                      accum[(int)action.AccumId]++;
                      break;

                    case CWLBIDs.QUAVEROAction.RESET:
                      accum[(int)action.AccumId] = 0;
                      break;

                    case CWLBIDs.QUAVEROAction.ADD:
                      // The error text reads Fields[FieldID - 1], so FieldID counts from 1 here.
                      try { accum[(int)action.AccumId] += parser.GetNumberValue((int)action.FieldID); }
                      catch (Exception e) { throw new PXException(PXMessages.LocalizeFormat(QUAVEROMessages.QUAVEROError.PARSE_ERROR_ACTIONFILEFMT, e.Message, accum[0], action.FieldID, parser.Fields[(int)action.FieldID - 1])); }
                      break;

                    // Worked case: ADD puts each detail's amount into accum[2], and a trailer's
                    // TEST compares accum[2] with its total field; details of 100.00 and 50.00
                    // give 150.00, and a trailer stating 150.00 passes while 140.00 rejects the
                    // whole upload.
                    case CWLBIDs.QUAVEROAction.TEST:
                      decimal Field = 0;
                      try { Field = parser.GetNumberValue((int)action.FieldID); }
                      catch (Exception e) { throw new PXException(PXMessages.LocalizeFormat(QUAVEROMessages.QUAVEROError.PARSE_ERROR_ACTIONFILEFMT, e.Message, accum[0], action.FieldID, parser.Fields[(int)action.FieldID - 1])); }

                      if (accum[(int)action.AccumId] != Field)
                      {
                        throw new PXException(PXMessages.LocalizeFormat(QUAVEROMessages.QUAVEROError.PARSE_ERROR_ACTIONFAILED, accum[0], action.AccumId, accum[(int)action.AccumId], action.FieldID, Field));
                      }
                      break;
                  }
                }

                // Only a record whose first schema record type is flagged IsDetail produces a
                // payment line; the others only feed the buffer and the accumulators.
                if (parser.SchemaRecord[0].IsDetail == true)
                {
                  try
                  {
                    // The buffer is inserted, then a new buffer starts with batch, date, routing,
                    // check, customer, account, description, invoice number and amounts carried
                    // over; fields not copied, such as BatchItemID, start at their defaults.
                    row = (QUAVEROPaymentLine)nGraph.PaymentLines.Cache.Insert(row);
                    QUAVEROPaymentLine rowTemp = (QUAVEROPaymentLine)nGraph.PaymentLines.Cache.CreateCopy(row);

                    row = (QUAVEROPaymentLine)nGraph.PaymentLines.Cache.CreateInstance();
                    row.BatchID = rowTemp.BatchID;
                    row.PaymentDate = rowTemp.PaymentDate;
                    row.ABART = rowTemp.ABART;
                    row.CheckNbr = rowTemp.CheckNbr;
                    row.CheckAmount = rowTemp.CheckAmount;
                    row.CuryCheckAmount = rowTemp.CuryCheckAmount;
                    row.CustomerID = rowTemp.CustomerID;
                    row.AcctNbr = rowTemp.AcctNbr;
                    row.CustomerFileDescription = rowTemp.CustomerFileDescription;
                    row.InvoiceNbr = rowTemp.InvoiceNbr;
                    row.InvoiceAmount = rowTemp.InvoiceAmount;
                    row.CuryInvoiceAmount = rowTemp.CuryInvoiceAmount;
                  }
                  catch
                  {
                    // Any failure in the insert or the carry-over is reported as a line insert
                    // error with the line number, and the original message is dropped.
                    throw new PXException(PXMessages.LocalizeFormat(QUAVEROMessages.QUAVEROError.PARSE_ERROR_LINEINSERT, accum[0]));
                  }
                }
              }
            }
            // Lines are saved before the transaction completes; the redirect below then opens the
            // new payment.
            nGraph.Actions.PressSave();
            pts.Complete();
          }

          //throw exception for redirection to page in other thread
          throw new PXRedirectRequiredException(nGraph, null) { Mode = PXBaseRedirectException.WindowMode.New };
        });
      }

      return adapter.Get();
    }

    /// <summary>
    /// This button will add documents
    /// </summary>
    [PXUIField(DisplayName = "Document Lookup", MapEnableRights = PXCacheRights.Select, MapViewRights = PXCacheRights.Select)]
    [PXLookupButton]
    public virtual IEnumerable DocumentLookup(PXAdapter adapter)
    {
      // On OK the ticked documents are added; on cancel the lookup caches are cleared so old ticks
      // do not show up when it is opened again.
      if (DocumentsToSelect.AskExt() == WebDialogResult.OK)
      {
        return InsertDocument(adapter);
      } else
      {
        DocumentsToSelect.Cache.Clear();
        DocumentsToSelect.Cache.ClearQueryCache();
      }

      return adapter.Get();
    }

    /// <summary>
    /// This button will insert the selected documents to the grid
    /// </summary>
    [PXUIField(DisplayName = "Add", MapEnableRights = PXCacheRights.Select, MapViewRights = PXCacheRights.Select)]
    [PXLookupButton]
    public virtual IEnumerable InsertDocument(PXAdapter adapter)
    {
      InvoiceMatched.Cache.ForceExceptionHandling = true;
      // Only rows in the Updated collection are read, that is, rows whose Selected the user
      // changed; the ARInvoice.selected verifying handler already turns the tick off for documents
      // already in the grid.
      foreach (var row in DocumentsToSelect.Cache.Updated.RowCast<ARInvoice>().Where(x => x.Selected == true))
      {
        QUAVEROPaymentInvoice newrow = (QUAVEROPaymentInvoice)InvoiceMatched.Cache.CreateInstance();
        // The row is inserted first to get a cache-owned instance, then copied and filled;
        // SetARInvoiceAndCustomerInfo fills customer and document details on the copy before the
        // Update.
        newrow = (QUAVEROPaymentInvoice)InvoiceMatched.Cache.Insert(newrow);

        newrow = (QUAVEROPaymentInvoice)InvoiceMatched.Cache.CreateCopy(newrow);

        newrow.DocType = row.DocType;
        newrow.ARRefNbr = row.RefNbr;
        newrow.DocBal = row.CuryDocBal;

        SetARInvoiceAndCustomerInfo(this, newrow, row.DocType, row.RefNbr);

        InvoiceMatched.Cache.Update(newrow);
      }

      // Clearing both caches makes the next lookup show fresh data with nothing ticked.
      DocumentsToSelect.Cache.ClearQueryCache();
      DocumentsToSelect.Cache.Clear();
      return adapter.Get();
    }

    /// <summary>
    /// This button will redirect to the Create Invoices Screen (ARInvoiceEntry)
    /// </summary>
    [PXUIField(DisplayName = "Create Customer Document", MapEnableRights = PXCacheRights.Select, MapViewRights = PXCacheRights.Select)]
    [PXButton(OnClosingPopup = PXSpecialButtonType.Cancel)]
    public virtual void CreateCustomerDocument()
    {
      // Opens an empty Invoices and Memos screen in a new window; nothing from the lockbox line is
      // passed to it.
      PXRedirectRequiredException redirectException = new PXRedirectRequiredException(PXGraph.CreateInstance<ARInvoiceEntry>(), null)
      {
        Mode = PXBaseRedirectException.WindowMode.NewWindow
      };
      throw redirectException;
    }

    /// <summary>
    /// This button will redirect to the Create Payments Screen (ARPaymentEntry)
    /// </summary>
    [PXUIField(DisplayName = "Create Customer Unapplied Payment", MapEnableRights = PXCacheRights.Select, MapViewRights = PXCacheRights.Select)]
    [PXButton(OnClosingPopup = PXSpecialButtonType.Cancel)]
    public virtual void CreateCustomerUnappliedPayment()
    {
      // Opens an empty Payments and Applications screen in a new window, with no values taken from
      // the lockbox.
      PXRedirectRequiredException redirectException = new PXRedirectRequiredException(PXGraph.CreateInstance<ARPaymentEntry>(), null)
      {
        Mode = PXBaseRedirectException.WindowMode.NewWindow
      };
      throw redirectException;
    }

    #endregion

    #region Public Method

    /// <summary>
    /// Checks that have a batch are counted once per BatchID and BatchItemID using the highest check
    /// amount in the group, because every invoice line of a check repeats the check amount. For
    /// example, lines 500, 500 and 300 in one item give 500. Lines without a batch are summed one
    /// by one.
    /// </summary>
    public virtual decimal CalculateCheckTotalAmt(QUAVEROPayment quaveRoPaymentRow)
    {
      // Checks has to be count once pr having the same bachnbr and batchitem.

      var lPaymentToProcessGroup = PXSelect<QUAVEROPaymentLine, Where<QUAVEROPaymentLine.refNbr, Equal<Required<QUAVEROPayment.refNbr>>>>
                                   .Select(this, quaveRoPaymentRow.RefNbr).RowCast<QUAVEROPaymentLine>().ToList();

      decimal result = 0;

      if (lPaymentToProcessGroup != null && lPaymentToProcessGroup.Count > 0)
      {
        // Lines with a batch are grouped on the pair BatchID and BatchItemID, and each group keeps
        // its highest CheckAmount.
        var matchedRows = lPaymentToProcessGroup.
          Where(row => row.BatchID != null)
          .GroupBy(row => new { row.BatchID, row.BatchItemID }, row => row.CheckAmount, (batchItem, checkAmt) => new { BatchNbr = batchItem, Max = checkAmt.Max() });

        foreach (var rowBatch in matchedRows)
        {
          // A group whose check amounts are all null adds 0.
          result += (!rowBatch.Max.HasValue ? 0m : rowBatch.Max.Value);
        }
      }

      // Lines without a batch are each added in full, with null amounts treated as 0.
      var nonMatchedRows = lPaymentToProcessGroup.
          Where(row => row.BatchID == null)
          .Select(row => row.CheckAmount);

      foreach (var rowBatch in nonMatchedRows)
      {
        result += (!rowBatch.HasValue ? 0m : rowBatch.Value);
      }

      return result;
    }

    /// <summary>
    /// Sets a line's customer from the lockbox profile for its bank account and routing number
    /// (ABART); it returns without change when either value is missing.
    /// </summary>
    public virtual void UpdateCustomerByAccountAndRouteNumber(QUAVEROPaymentLine lockRow)
    {
      if (string.IsNullOrEmpty(lockRow.ABART) || lockRow.AcctNbr == null)
      {
        return;
      }

      // The routing number is trimmed before the lookup; the account number is used as stored.
      CWLBCPMLBProfile CPMProfileConfig = PXSelect<CWLBCPMLBProfile, Where<CWLBCPMLBProfile.acctNbr, Equal<Required<CWLBCPMLBProfile.acctNbr>>,
                                          And<CWLBCPMLBProfile.routingNbr, Equal<Required<CWLBCPMLBProfile.routingNbr>>>>>
                                          .Select(this, lockRow.AcctNbr, lockRow.ABART.Trim())
                                          .FirstOrDefault();

      // The profile leads to a customer payment method through PMInstanceID, and that method's
      // BAccountID is the customer.
      if (CPMProfileConfig != null && CPMProfileConfig.PMInstanceID != null)
      {
        CustomerPaymentMethod CPMDetailConfig = PXSelect<CustomerPaymentMethod, Where<CustomerPaymentMethod.pMInstanceID, Equal<Required<CustomerPaymentMethod.pMInstanceID>>>>
                                                .Select(this, CPMProfileConfig.PMInstanceID)
                                                .FirstOrDefault();

        // Lines already tied to a CheckLink keep their customer.
        if (CPMDetailConfig != null && CPMDetailConfig.BAccountID != null && lockRow.CheckLink == null)
        {
          lockRow.CustomerID = CPMDetailConfig.BAccountID;
          // The row is written to the cache here; AutoMatchCustomers updates it again afterwards.
          PaymentLines.Cache.CreateCopy(PaymentLines.Cache.Update(lockRow));
        }
      }
    }

    /// <summary>
    /// Tries up to five spellings of the line's invoice number in turn: as given, with a dash
    /// between the letter prefix and the digits, padded to the invoice numbering length, padded to
    /// the credit memo numbering length, and with QUAVEROConstants.InvoicePrefix in front. The
    /// spelling that hits is written to the line with the old value kept in OrigInvoiceNbr. Returns
    /// null when nothing is found or the document already has pending applications.
    /// </summary>
    public virtual ARInvoice SearchARInvoiceByInvoiceNumber(PXCache cache, QUAVEROPaymentLine lockRow, int? customerID, List<ARInvoice> arInvoiceFoundList)
    {
      ARInvoice resultRow = null;

      // A customer passed in from the check group wins over the line's own CustomerID.
      customerID = (customerID != null) ? customerID : lockRow.CustomerID;

      if (lockRow != null && !string.IsNullOrEmpty(lockRow.InvoiceNbr) && customerID != null)
      {
        // With a customer known, each spelling is searched for that customer first and then for
        // any customer, through SearchForInvoiceDocument.
        string cleanedInvoiceNbr = lockRow.InvoiceNbr;
        resultRow = SearchForInvoiceDocument(cleanedInvoiceNbr, customerID);
        if (resultRow == null)
        {
          // For example "INV123" is tried again as "INV-123".
          cleanedInvoiceNbr = GetDashedInvoiceNbr(lockRow.InvoiceNbr);
          resultRow = SearchForInvoiceDocument(cleanedInvoiceNbr, customerID);
          if (resultRow == null)
          {
            // For example "45" becomes "000045" when the invoice numbering's last number has six
            // characters.
            cleanedInvoiceNbr = GetInvoiceNbrWithLeadingZeros(lockRow.InvoiceNbr, ARDocType.Invoice);
            resultRow = SearchForInvoiceDocument(cleanedInvoiceNbr, customerID);
            if (resultRow == null)
            {
              cleanedInvoiceNbr = GetInvoiceNbrWithLeadingZeros(lockRow.InvoiceNbr, ARDocType.CreditMemo);
              resultRow = SearchForInvoiceDocument(cleanedInvoiceNbr, customerID);
              if (resultRow == null)
              {
                // The prefixed spelling is tried last; its line update happens only when it is
                // found.
                cleanedInvoiceNbr = GetInvoiceWithPrefix(lockRow.InvoiceNbr, QUAVEROConstants.InvoicePrefix);
                resultRow = SearchForInvoiceDocument(cleanedInvoiceNbr, customerID);
                if (resultRow != null)
                  UpdatePaymentLineWithNewInvoiceNbr(cache, lockRow, cleanedInvoiceNbr);
              } else
              {
                UpdatePaymentLineWithNewInvoiceNbr(cache, lockRow, cleanedInvoiceNbr);
              }
            } else
            {
              UpdatePaymentLineWithNewInvoiceNbr(cache, lockRow, cleanedInvoiceNbr);
            }
          } else
          {
            UpdatePaymentLineWithNewInvoiceNbr(cache, lockRow, cleanedInvoiceNbr);
          }
        } else
        {
          // Even when the number matched as given, the line is updated, so OrigInvoiceNbr then
          // equals InvoiceNbr.
          UpdatePaymentLineWithNewInvoiceNbr(cache, lockRow, cleanedInvoiceNbr);
        }
        if (resultRow != null)
        {
          // A document with unreleased applications from open or on-hold payments is treated as
          // paid and not matched.
          if (IsInvoiceAlreadyPaid(resultRow.RefNbr))
            return null;

          // CuryInvoiceAmount is set only the first time a document is found in this run, so a
          // second line of the same document keeps its own amount.
          if (arInvoiceFoundList.Find(delegate (ARInvoice x) { return x.RefNbr == resultRow.RefNbr; }) == null)
          {
            lockRow.CuryInvoiceAmount = GetInvoiceAmount(lockRow.InvoiceAmount, resultRow.CuryDocBal);
          }

          return (resultRow);
        }
        return (null);
      } else if (lockRow != null && !string.IsNullOrEmpty(lockRow.InvoiceNbr))
      {
        // Without any customer, the first four spellings are searched across all customers.
        string cleanedInvoiceNbr = lockRow.InvoiceNbr;
        resultRow = SearchByReference(cleanedInvoiceNbr);
        if (resultRow == null)
        {
          cleanedInvoiceNbr = GetDashedInvoiceNbr(lockRow.InvoiceNbr);
          resultRow = SearchByReference(cleanedInvoiceNbr);
          if (resultRow == null)
          {
            cleanedInvoiceNbr = GetInvoiceNbrWithLeadingZeros(lockRow.InvoiceNbr, ARDocType.Invoice);
            resultRow = SearchByReference(cleanedInvoiceNbr);
            if (resultRow == null)
            {
              cleanedInvoiceNbr = GetInvoiceNbrWithLeadingZeros(lockRow.InvoiceNbr, ARDocType.CreditMemo);
              resultRow = SearchByReference(cleanedInvoiceNbr);
              if (resultRow == null)
              {
                cleanedInvoiceNbr = GetInvoiceWithPrefix(lockRow.InvoiceNbr, QUAVEROConstants.InvoicePrefix);
                // SearchForInvoiceDocument is given a null customer here, so it ends up with the
                // search by reference alone.
                resultRow = SearchForInvoiceDocument(cleanedInvoiceNbr, customerID);
                if (resultRow != null)
                  UpdatePaymentLineWithNewInvoiceNbr(cache, lockRow, cleanedInvoiceNbr);
              } else
              {
                UpdatePaymentLineWithNewInvoiceNbr(cache, lockRow, cleanedInvoiceNbr);
              }
            } else
            {
              UpdatePaymentLineWithNewInvoiceNbr(cache, lockRow, cleanedInvoiceNbr);
            }
          } else
          {
            UpdatePaymentLineWithNewInvoiceNbr(cache, lockRow, cleanedInvoiceNbr);
          }
        }
        if (resultRow != null)
        {
          // The line takes the customer of the document it matched.
          if (resultRow.CustomerID != lockRow.CustomerID)
          {
            lockRow.CustomerID = resultRow.CustomerID;
          }

          if (IsInvoiceAlreadyPaid(resultRow.RefNbr))
            return null;
          // In this branch the amount is set whether or not the document was already found earlier
          // in the run.
          lockRow.CuryInvoiceAmount = GetInvoiceAmount(lockRow.InvoiceAmount, resultRow.CuryDocBal);
          return (resultRow);
        }
        return (resultRow);
      }
      return (resultRow);
    }

    /// <summary>
    /// Uses the document balance when the line's amount is exactly 0; for example (0, 250) gives
    /// 250 and (120, 250) gives 120, and a null amount stays null.
    /// </summary>
    private decimal? GetInvoiceAmount(decimal? invoiceAmount, decimal? curyDocBal)
    {
      return invoiceAmount == 0 ? curyDocBal : invoiceAmount;
    }

    /// <summary>
    /// Finds a released invoice or credit memo, not closed or voided, of the given customer (or
    /// else the line's) whose original amount equals the line's invoice amount, or its check amount
    /// when the invoice amount is 0; the first match is taken.
    /// </summary>
    public virtual ARInvoice SearchARInvoiceByAmount(QUAVEROPaymentLine lockRow, int? customerID, List<ARInvoice> arInvoiceFoundList)
    {
      ARInvoice resultRow = null;

      if (lockRow != null && lockRow.CuryInvoiceAmount != null && (lockRow.CustomerID != null || customerID != null))
      {
        // The comparison is against CuryOrigDocAmt, so a partly paid document of original amount
        // 300 still matches a line of 300.
        resultRow = PXSelect<ARInvoice,
            Where2<Where<ARInvoice.docType, Equal<ARDocType.creditMemo>,
                  Or<ARInvoice.docType, Equal<ARDocType.invoice>>>,
                 And<ARInvoice.released, Equal<True>,
                 And<ARInvoice.status, NotEqual<ARDocStatus.closed>,
                 And<ARInvoice.status, NotEqual<ARDocStatus.voided>,
                 And<ARInvoice.curyOrigDocAmt, Equal<Required<ARInvoice.curyDocBal>>,
                 And<ARInvoice.customerID, Equal<Required<ARInvoice.customerID>>>>>>>>>
                 .Select(this, (lockRow.CuryInvoiceAmount != 0) ? lockRow.CuryInvoiceAmount : lockRow.CheckAmount, (customerID != null) ? customerID : lockRow.CustomerID);
        if (resultRow != null)
        {
          // Documents with pending applications count as paid, as in the number search.
          if (IsInvoiceAlreadyPaid(resultRow.RefNbr))
            return null;
          if (arInvoiceFoundList.Find(x => x.RefNbr == resultRow.RefNbr) == null)
          {
            lockRow.CuryInvoiceAmount = GetInvoiceAmount(lockRow.InvoiceAmount, resultRow.CuryDocBal);
          }

          return (resultRow);
        }

      }
      return (resultRow);
    }

    /// <summary>
    /// Stamps all selected lines with one CheckLink and applies them to the selected invoices,
    /// updating PayAmount and DocBal on the invoices and applied, unapplied, Matched and MatchType
    /// on the lines. With auto set, a line only pairs with a document of equal absolute amount or
    /// equal number; manually it pairs with any. Selection is cleared on every row at the end.
    /// </summary>
    public virtual void LinkLinesWithInvoices(bool auto = true)
    {
      // Multiplies credit memo amounts by -1 so that their PayAmount is negative in the
      // single-line manual branch.
      int signMultiplier = -1;

      IEnumerable<QUAVEROPaymentLine> lPaymentMatchedAndSelected  = PaymentLines.Select().RowCast<QUAVEROPaymentLine>()
                            .Where(e => e.Selected == true);

      IEnumerable<QUAVEROPaymentInvoice> lInvoiceMatchedAndSelected = InvoiceMatched.Select().RowCast<QUAVEROPaymentInvoice>()
                            .Where(e => e.Selected == true);

      // A selected line that is already linked gives its CheckLink to the whole selection;
      // otherwise a new number is made.
      string existingCheckLink = lPaymentMatchedAndSelected.
        FirstOrDefault(x => !string.IsNullOrEmpty(x.CheckLink))?.CheckLink;

      // Max works on the strings; the fixed four-digit format keeps that order the same as the
      // numeric one.
      string maxNumberUsedCheckLink = PaymentLines.Select().RowCast<QUAVEROPaymentLine>().Max(e => e.CheckLink);

      // For existing links "0007" and "0012" the maximum is "0012" and the next link is "0013";
      // with none at all, the first is "0001".
      int nextCheckLink = (!string.IsNullOrEmpty(maxNumberUsedCheckLink)) ? int.Parse(maxNumberUsedCheckLink) : 0;
      nextCheckLink++;

      maxNumberUsedCheckLink = nextCheckLink.ToString("0000");

      if (!string.IsNullOrEmpty(existingCheckLink))
        maxNumberUsedCheckLink = existingCheckLink;

      int cntQUAVEROPaymentLine = lPaymentMatchedAndSelected.Count();

      // Nothing changes unless at least one line and one invoice are selected.
      if (cntQUAVEROPaymentLine > 0 && lInvoiceMatchedAndSelected.Count() > 0)
      {

        // Every selected line gets the link number first, so the per-invoice query below can find
        // the lines by it.
        foreach (QUAVEROPaymentLine line in lPaymentMatchedAndSelected)
        {
          QUAVEROPaymentLine lineCopy = (QUAVEROPaymentLine)PaymentLines.Cache.CreateCopy(line);
          lineCopy.CheckLink = maxNumberUsedCheckLink;
          PaymentLines.Update(lineCopy);
        }

        // Documents are handled by DocType, then ascending DocBal; credit memos (CRM) sort before
        // invoices (INV), and smaller balances are applied first.
        IEnumerator<QUAVEROPaymentInvoice> iInvoice = lInvoiceMatchedAndSelected.OrderBy(y => y.DocType).ThenBy(x => x.DocBal).GetEnumerator();
        for (; iInvoice.MoveNext();)
        {
          QUAVEROPaymentInvoice invoice = iInvoice.Current;

          // The AR register row supplies the live balance, number and customer for the comparisons
          // and amounts.
          ARRegister arInvoiceRow = PXSelect<ARRegister, Where<ARRegister.docType, Equal<Required<ARRegister.docType>>, And<ARRegister.refNbr, Equal<Required<ARRegister.refNbr>>>>>
                        .Select(this, invoice.DocType, invoice.ARRefNbr);

          // Candidates are unmatched lines with this link; in auto mode a line must also have an
          // invoice amount whose absolute value equals the document balance, or an invoice number
          // equal to the document's number.
          var foundRow = PaymentLines.
          Select().
          RowCast<QUAVEROPaymentLine>().
          Where(e => e.CheckLink == maxNumberUsedCheckLink &&
              (!auto || Math.Abs(e.InvoiceAmount.Value) == arInvoiceRow.CuryDocBal || e.InvoiceNbr == arInvoiceRow.RefNbr)
              && e.Matched == false);

          var listQUAVEROPaymentLines = new List<QUAVEROPaymentLine>();
          // When some candidates carry the document's exact number, only those are used; otherwise
          // every amount match is kept.
          if (foundRow.Any(o => o.InvoiceNbr == arInvoiceRow.RefNbr))
          {
            foreach (var matchedItem in foundRow)
            {
              if (matchedItem.InvoiceNbr == arInvoiceRow.RefNbr)
              {
                listQUAVEROPaymentLines.Add(matchedItem);
              }
            }
          } else
          {
            listQUAVEROPaymentLines = foundRow.ToList();
          }

          foreach (QUAVEROPaymentLine line in listQUAVEROPaymentLines)
          {
            QUAVEROPaymentInvoice invoiceCopyUpdate = (QUAVEROPaymentInvoice)InvoiceMatched.Cache.CreateCopy(invoice);

            if (line != null)
            {
              QUAVEROPaymentLine lineCopy = (QUAVEROPaymentLine)PaymentLines.Cache.CreateCopy(line);

              // The invoice counts as matched only when a single line was applied to it; with two
              // or more lines it keeps Matched false.
              invoiceCopyUpdate.Matched = (listQUAVEROPaymentLines.Count() <= 1);
              invoiceCopyUpdate.Selected = false;
              invoiceCopyUpdate.CheckLink = maxNumberUsedCheckLink;

              // Manual link of one line: the line's remaining check amount is spread over the
              // invoices in the order above.
              if (cntQUAVEROPaymentLine == 1 && auto == false)
              {
                // Remaining = check amount minus what is already applied; with check 1000 and 300
                // applied, 700 remains.
                decimal? totalPaymentAmountSelected = lineCopy.CuryCheckAmount - lineCopy.CuryAppliedAmount;
                if (totalPaymentAmountSelected > 0)
                {
                  // If the remainder exceeds the balance, the full balance is paid and the line
                  // stays unmatched while any unapplied amount is left; otherwise the whole
                  // remainder is paid and the line is fully matched.
                  if (totalPaymentAmountSelected > invoiceCopyUpdate.DocBal)
                  {
                    // For a credit memo with balance 200: PayAmount = -200 and DocBal = 200 - (-1
                    // x -200) = 0.
                    invoiceCopyUpdate.PayAmount = invoiceCopyUpdate.DocType == ARDocType.CreditMemo ? signMultiplier * arInvoiceRow.CuryDocBal : arInvoiceRow.CuryDocBal;
                    invoiceCopyUpdate.DocBal = arInvoiceRow.CuryDocBal - (invoiceCopyUpdate.DocType == ARDocType.CreditMemo ? signMultiplier * invoiceCopyUpdate.PayAmount : invoiceCopyUpdate.PayAmount);
                    lineCopy.CuryAppliedAmount += invoiceCopyUpdate.PayAmount;
                    lineCopy.CuryUnappliedAmount -= invoiceCopyUpdate.PayAmount;
                    lineCopy.Matched = (lInvoiceMatchedAndSelected.Count() >= 1 && lineCopy.CuryUnappliedAmount > 0) ? false : true;
                    lineCopy.MatchType = (auto == false) ? CWLBIDs.QUAVEROMatchType.MANUAL : CWLBIDs.QUAVEROMatchType.AUTO;
                    lineCopy.Selected = false;
                  } else
                  {
                    // For a credit memo of balance 500 and remainder 300: PayAmount = -300 and
                    // DocBal = 500 - 300 = 200.
                    invoiceCopyUpdate.PayAmount = invoiceCopyUpdate.DocType == ARDocType.CreditMemo ? signMultiplier * totalPaymentAmountSelected : totalPaymentAmountSelected;
                    invoiceCopyUpdate.DocBal = arInvoiceRow.CuryDocBal - (invoiceCopyUpdate.DocType == ARDocType.CreditMemo ? signMultiplier * totalPaymentAmountSelected : totalPaymentAmountSelected);

                    lineCopy.CuryAppliedAmount += totalPaymentAmountSelected;
                    lineCopy.CuryUnappliedAmount = 0;
                    lineCopy.Matched = true;
                    lineCopy.MatchType = (auto == false) ? CWLBIDs.QUAVEROMatchType.MANUAL : CWLBIDs.QUAVEROMatchType.AUTO;
                    lineCopy.Selected = false;
                  }
                  // The line takes the customer of the document it was applied to.
                  if (lineCopy.CustomerID != arInvoiceRow.CustomerID)
                  {
                    lineCopy.CustomerID = arInvoiceRow.CustomerID;
                  }
                  PaymentLines.Update(lineCopy);
                }
              } else
              {
                // Auto mode, or several lines: each line applies its invoice amount minus what it
                // already applied; for amount -150 with 0 applied, 150 is applied.
                decimal InvoiceAmount = Math.Abs((decimal)lineCopy.CuryInvoiceAmount);
                decimal? CuryApplied = InvoiceAmount - lineCopy.CuryAppliedAmount;

                // A credit memo gets a positive original amount, PayAmount replaced by this line's
                // value and DocBal = original - applied; an invoice has PayAmount raised and
                // DocBal lowered by the value.
                if (invoiceCopyUpdate.DocType == ARDocType.CreditMemo)
                {
                  invoiceCopyUpdate.CuryOrigDocAmt = Math.Abs(invoiceCopyUpdate.CuryOrigDocAmt.Value);
                  invoiceCopyUpdate.PayAmount = CuryApplied;
                  invoiceCopyUpdate.DocBal = invoiceCopyUpdate.CuryOrigDocAmt - CuryApplied;
                } else
                {
                  invoiceCopyUpdate.PayAmount += CuryApplied;
                  invoiceCopyUpdate.DocBal -= CuryApplied;
                }

                // A line with no invoice number or customer takes them from the document.
                if (lineCopy.InvoiceNbr == null)
                  lineCopy.InvoiceNbr = arInvoiceRow.RefNbr;

                if (lineCopy.CustomerID == null)
                  lineCopy.CustomerID = arInvoiceRow.CustomerID;
                  
                // The line's unapplied amount moves into applied and drops to 0.
                lineCopy.CuryAppliedAmount += lineCopy.CuryUnappliedAmount;
                lineCopy.CuryUnappliedAmount = 0;
                lineCopy.Matched = true;
                lineCopy.MatchType = (auto == false) ? CWLBIDs.QUAVEROMatchType.MANUAL : CWLBIDs.QUAVEROMatchType.AUTO;
                lineCopy.Selected = false; 

                if (lineCopy.CustomerID != arInvoiceRow.CustomerID)
                {
                  lineCopy.CustomerID = arInvoiceRow.CustomerID;
                }
                PaymentLines.Update(lineCopy);
              }
            }

            InvoiceMatched.Update(invoiceCopyUpdate);
          }
        }
        // Selection is cleared on every line and invoice, not only the rows just linked, so the
        // next link starts from nothing.
        foreach (QUAVEROPaymentLine line in PaymentLines.Select().RowCast<QUAVEROPaymentLine>())
        {
          QUAVEROPaymentLine lineCopy = (QUAVEROPaymentLine)PaymentLines.Cache.CreateCopy(line);
          lineCopy.Selected = false;
          PaymentLines.Update(lineCopy);
        }
        foreach (QUAVEROPaymentInvoice invoice in InvoiceMatched.Select().RowCast<QUAVEROPaymentInvoice>())
        {
          QUAVEROPaymentInvoice invoiceCopy = (QUAVEROPaymentInvoice)InvoiceMatched.Cache.CreateCopy(invoice);
          invoiceCopy.Selected = false;
          InvoiceMatched.Update(invoiceCopy);
        }

      }
    }

    /// <summary>
    /// Adds an application to the existing payment found by the line's PaymentRefNbr and
    /// PaymentDocType for each given invoice, using PayAmount, write-off amount and reason code,
    /// then saves; nothing happens when the payment is not found.
    /// </summary>
    public virtual void UpdatePaymentApplication(QUAVEROPaymentLine quaveRoPaymentLineRow, List<QUAVEROPaymentInvoice> lInvoicesMatched)
    {
      ARPaymentEntry pe = PXGraph.CreateInstance<ARPaymentEntry>();
      if ((pe.Document.Current = (ARPayment)pe.Document.Search<ARPayment.refNbr>(quaveRoPaymentLineRow.PaymentRefNbr, quaveRoPaymentLineRow.PaymentDocType)) != null)
      {
        //Now we assume that payment created is one to one (no split payments)
        if (lInvoicesMatched != null)
        {
          foreach (QUAVEROPaymentInvoice invoice in lInvoicesMatched)
          {
            ARAdjust adj = (ARAdjust)pe.Adjustments.Cache.CreateInstance();
            adj.AdjdDocType = invoice.DocType;
            adj.AdjdRefNbr = invoice.ARRefNbr;
            adj = pe.Adjustments.Insert(adj);
            adj = (ARAdjust)pe.Adjustments.Cache.CreateCopy(adj);
            adj.CuryAdjgAmt = invoice.PayAmount;
            adj.CuryAdjgWOAmt = invoice.WOAmt;
            adj.WriteOffReasonCode = invoice.WriteOffReasonCode;
            pe.Adjustments.Update(adj);
          }
        }
        pe.Actions.PressSave();
      }
    }

    /// <summary>
    /// Lines are grouped on trimmed CheckLink; each group is saved separately, so an exception in a
    /// later group leaves earlier groups' documents and PaymentProcessed flags saved.
    /// </summary>
    public virtual void CreateUpdatePaymentApplication(IEnumerable<QUAVEROPaymentLine> lPaymentApplication)
    {
      // Payment applications are grouped by CheckLink, so all lines linked together in one match
      // become one payment. A line flagged here with no CheckLink has nothing to apply and is left
      // unprocessed.
      foreach (var chekGroup in lPaymentApplication.Where(e => e.CheckLink != null).GroupBy(e => e.CheckLink.Trim()))
      {
        try
        {
          foreach (var quaveRoPaymentLineRow in chekGroup)
          {
            // Lines already pointing at a payment with a positive amount get that payment updated
            // first; CreatePaymentDocument then creates a new payment only from the group's lines
            // that have no PaymentRefNbr.
            if (quaveRoPaymentLineRow.PaymentRefNbr != null && quaveRoPaymentLineRow.CuryPaymentAmount > 0)
            {
              UpdatePaymentDocument(quaveRoPaymentLineRow, this.InvoiceMatched.Select().RowCast<QUAVEROPaymentInvoice>().ToList());
            }
          }

          // The full line and invoice lists are passed, and CreatePaymentDocument picks out the
          // rows of this link itself.
          this.CreatePaymentDocument(chekGroup.Key, CWLBIDs.QUAVEROLockPaymentType.PAYMENT_APPLICATION, this.PaymentLines.Select().RowCast<QUAVEROPaymentLine>().ToList(),
            this.InvoiceMatched.Select().RowCast<QUAVEROPaymentInvoice>().ToList(), "PMT");
          // Every line of the group is marked processed, including those whose payment was only
          // updated.
          foreach (QUAVEROPaymentLine line in chekGroup)
          {
            var lineCopy = (QUAVEROPaymentLine)this.PaymentLines.Cache.CreateCopy(line);
            lineCopy.PaymentProcessed = true;
            this.PaymentLines.Cache.Update(lineCopy);
          }
          Actions.PressSave();
        }
        catch (Exception exception)
        {
          throw exception;
        }
      }
    }

    /// <summary>
    /// Applies the line's payment amount to the matched invoices whose number equals the line's
    /// InvoiceNbr, sets the payment's document amount to that same amount, and saves; nothing
    /// happens when the payment is not found.
    /// </summary>
    public virtual void UpdatePaymentDocument(QUAVEROPaymentLine quaveRoPaymentLineRow, List<QUAVEROPaymentInvoice> invoicesMatched)
    {
      ARPaymentEntry pe = PXGraph.CreateInstance<ARPaymentEntry>();
      pe.Clear();
      // The payment is found by number within the line's PaymentDocType.
      ARPayment ap = (ARPayment)pe.Document.Search<ARPayment.refNbr>(quaveRoPaymentLineRow.PaymentRefNbr, quaveRoPaymentLineRow.PaymentDocType);
      if (quaveRoPaymentLineRow != null && ap != null)
      {
        if (invoicesMatched != null)
        {
          //Payment has many invoices
          foreach (QUAVEROPaymentInvoice invoice in invoicesMatched.Where(e => e.ARRefNbr == quaveRoPaymentLineRow.InvoiceNbr))
          {
            // Each matching invoice gets an application of the full line payment amount.
            ARAdjust adj = (ARAdjust)pe.Adjustments.Cache.CreateInstance();
            adj.AdjdDocType = invoice.DocType;
            adj.AdjdRefNbr = invoice.ARRefNbr;
            adj = pe.Adjustments.Insert(adj);
            adj = (ARAdjust)pe.Adjustments.Cache.CreateCopy(adj);
            adj.CuryAdjgAmt = quaveRoPaymentLineRow.CuryPaymentAmount;
            pe.Adjustments.Update(adj);
          }
        }
        // The document amount is set after the applications so that it equals the line's payment
        // amount.
        ap = PXCache<ARPayment>.CreateCopy(ap);
        ap.CuryOrigDocAmt = quaveRoPaymentLineRow.CuryPaymentAmount;
        ap = pe.Document.Update(ap);
        pe.Actions.PressSave();
      }
    }

    /// <summary>
    /// One prepayment (type "PPM") per check number, with no invoices applied.
    /// </summary>
    public virtual void CreatePrePayment(IEnumerable<QUAVEROPaymentLine> lPrepayment)
    {
      foreach (var chekGroup in lPrepayment.GroupBy(e => e.CheckNbr))
      {
        try
        {
          // Lines are picked by check number inside CreatePaymentDocument, and only those still
          // without a PaymentRefNbr.
          this.CreatePaymentDocument(chekGroup.Key, CWLBIDs.QUAVEROLockPaymentType.PREPAYMENT, this.PaymentLines.Select().RowCast<QUAVEROPaymentLine>().ToList(), null, "PPM");
          foreach (QUAVEROPaymentLine line in chekGroup)
          {
            var lineCopy = (QUAVEROPaymentLine)this.PaymentLines.Cache.CreateCopy(line);
            lineCopy.PaymentProcessed = true;
            this.PaymentLines.Cache.Update(lineCopy);
          }
          Actions.PressSave();
        }
        catch (Exception exception)
        {
          throw exception;
        }
      }
    }

    /// <summary>
    /// One payment of the default type "PMT" per check number, with no applications, so the whole
    /// check stays unapplied on it.
    /// </summary>
    public virtual void CreatePayment(IEnumerable<QUAVEROPaymentLine> lPayment)
    {
      foreach (var chekGroup in lPayment.GroupBy(e => e.CheckNbr))
      {
        try
        {
          this.CreatePaymentDocument(chekGroup.Key, CWLBIDs.QUAVEROLockPaymentType.PAYMENT, this.PaymentLines.Select().RowCast<QUAVEROPaymentLine>().ToList(), null);
          foreach (QUAVEROPaymentLine line in chekGroup)
          {
            var lineCopy = (QUAVEROPaymentLine)this.PaymentLines.Cache.CreateCopy(line);
            lineCopy.PaymentProcessed = true;
            this.PaymentLines.Cache.Update(lineCopy);
          }
          Actions.PressSave();
        }
        catch (Exception exception)
        {
          throw exception;
        }
      }
    }

    /// <summary>
    /// Inserts a new AR payment of paymentType and fills it from the lines of one key (CheckLink
    /// for applications, CheckNbr otherwise) that have no PaymentRefNbr yet. The first such line
    /// gives customer, check number and description; the first line whose account, routing and
    /// customer match a lockbox profile gives the payment method. For applications, the invoices
    /// sharing the link are applied, and the document amount is set to the check amount before
    /// saving. Any failure is rethrown with the line's customer description.
    /// </summary>
    public virtual void CreatePaymentDocument(string key, string type, List<QUAVEROPaymentLine> paymentLines, List<QUAVEROPaymentInvoice> lInvoicesMatched, string paymentType = "PMT")
    {
      QUAVEROPaymentLine quaveRoPaymentLineRow = null;
      try
      {
        ARPaymentEntry pe = PXGraph.CreateInstance<ARPaymentEntry>();
        pe.Clear();

        //Create Payments
        ARPayment ap = new ARPayment();
        ap.DocType = paymentType;
        // The open-period check on adjFinPeriodID is set to raise errors for this Insert only and
        // is reset right after.
        PX.Objects.GL.OpenPeriodAttribute.SetThrowErrorExternal<ARPayment.adjFinPeriodID>(pe.Document.Cache, true);
        ap = PXCache<ARPayment>.CreateCopy(pe.Document.Insert(ap));
        PX.Objects.GL.OpenPeriodAttribute.SetThrowErrorExternal<ARPayment.adjFinPeriodID>(pe.Document.Cache, false);

        List<QUAVEROPaymentLine> quaveRoPaymentLines = new List<QUAVEROPaymentLine>();
        // Applications match lines by trimmed CheckLink; prepayments and payments match by trimmed
        // CheckNbr.
        if (type == CWLBIDs.QUAVEROLockPaymentType.PAYMENT_APPLICATION)
        {
          quaveRoPaymentLines = paymentLines.Where(e => e.CheckLink?.Trim() == key && e.PaymentRefNbr == null).ToList();
        } else
        {
          quaveRoPaymentLines = paymentLines.Where(e => e.CheckNbr?.Trim() == key && e.PaymentRefNbr == null).ToList();
        }

        // When every line of the key already has a payment, this is null and the inserted payment
        // is never saved.
        quaveRoPaymentLineRow = quaveRoPaymentLines.FirstOrDefault();

        string PaymentMethodID = null;
        // The payment method comes from the first line whose account and trimmed routing number
        // map to a profile for the line's customer; without one, the default method stays.
        foreach (QUAVEROPaymentLine row in quaveRoPaymentLines)
        {
          CWLBCPMLBProfile CPMPRofileConfig = PXSelectJoin<CWLBCPMLBProfile,
                                              InnerJoin<CustomerPaymentMethod, On<CustomerPaymentMethod.pMInstanceID, Equal<CWLBCPMLBProfile.pMInstanceID>>>,
                                              Where<CWLBCPMLBProfile.acctNbr, Equal<Required<CWLBCPMLBProfile.acctNbr>>,
                                              And<CWLBCPMLBProfile.routingNbr, Equal<Required<CWLBCPMLBProfile.routingNbr>>,
                                              And<CustomerPaymentMethod.bAccountID, Equal<Required<CustomerPaymentMethod.bAccountID>>>>>>
                                              .Select(this, row.AcctNbr, row.ABART?.Trim(), row.CustomerID)
                                              .FirstOrDefault();
          if (CPMPRofileConfig != null)
          {
            PaymentMethodID = CPMPRofileConfig.PaymentMethodID;
            break;
          }
        }


        if (quaveRoPaymentLineRow != null)
        {
          ap.CustomerID = quaveRoPaymentLineRow.CustomerID;
          ap.ExtRefNbr = quaveRoPaymentLineRow.CheckNbr;
          ap.DocDesc = quaveRoPaymentLineRow.RefNbr;
          if (!string.IsNullOrEmpty(PaymentMethodID)) {
            ap.PaymentMethodID = PaymentMethodID;
          }
          ap = (ARPayment)pe.Document.Cache.CreateCopy(pe.Document.Update(ap));

          if (quaveRoPaymentLineRow != null)
          {
            ap.CustomerID = quaveRoPaymentLineRow.CustomerID;
            ap.ExtRefNbr = quaveRoPaymentLineRow.CheckNbr;
            ap.DocDesc = quaveRoPaymentLineRow.RefNbr;

            ap = pe.Document.Update(ap);

            //Search For the Invoice To apply
            if (lInvoicesMatched != null)
            {
              //Payment has many invoices
              foreach (QUAVEROPaymentInvoice invoice in lInvoicesMatched.Where(e => e.CheckLink?.Trim() == quaveRoPaymentLineRow.CheckLink?.Trim() && Math.Abs((decimal)e.PayAmount) > 0))
              {
                // Only invoices on the same trimmed CheckLink with a non-zero PayAmount are
                // applied, each at its absolute value, so a credit memo's PayAmount of -200
                // becomes an application of 200.
                ARAdjust adj = (ARAdjust)pe.Adjustments.Cache.CreateInstance();
                adj.AdjdDocType = invoice.DocType;
                adj.AdjdRefNbr = invoice.ARRefNbr;
                adj = pe.Adjustments.Insert(adj);
                adj = (ARAdjust)pe.Adjustments.Cache.CreateCopy(adj);
                // Write-off amount and reason come from the invoice row, as entered within the
                // customer's small-balance limit.
                adj.CuryAdjgAmt = Math.Abs((decimal)invoice.PayAmount);

                adj.CuryAdjgWOAmt = invoice.WOAmt;
                adj.WriteOffReasonCode = invoice.WriteOffReasonCode;

                pe.Adjustments.Update(adj);
              }
            }

            ap = PXCache<ARPayment>.CreateCopy(ap);
            // The document amount is the first line's full check amount, not the sum of
            // applications; whatever the applications do not use stays on the payment.
            ap.CuryOrigDocAmt = quaveRoPaymentLineRow.CheckAmount;

            // The payment is taken off hold before saving.
            if (ap.Hold == true)
            {
              ap.Hold = false;
            }

            ap = pe.Document.Update(ap);
            pe.Actions.PressSave();
          }
        }
      }
      catch (PXOuterException e) 
      {
        // A PXOuterException has its inner messages concatenated; any other exception contributes
        // its own message, and both become a plain Exception naming the customer description.
        throw new Exception(GetPaymentCreationExceptionMsg(quaveRoPaymentLineRow?.CustomerFileDescription, e.InnerMessages));
      }
      catch (Exception e)
      {
        throw new Exception(GetPaymentCreationExceptionMsg(quaveRoPaymentLineRow?.CustomerFileDescription, new string[] {e.Message}));
      }
    }

    /// <summary>
    /// Messages are joined with no separator, so ["A.", "B."] gives "A.B." inside the localized
    /// error text.
    /// </summary>
    private string GetPaymentCreationExceptionMsg(string customerName, string[] exceptionMessageArray)
    {
      String exceptionMessage = "";

      foreach(var err in exceptionMessageArray)
      {
        exceptionMessage += err;
      }

      return PXMessages.LocalizeFormat(QUAVEROMessages.QUAVEROError.ERROR_CREATING_PAYMENT_FOR_CUSTOMER, customerName, exceptionMessage);
    }
    #endregion

    #region Public Utilities

    /// <summary>
    /// Searching the database we found if any applications where previously nonreleased
    /// </summary>
    public virtual bool IsInvoiceAlreadyPaid(string invoiceRefNbr)
    {
      // Finds payments in balanced, on-hold or open status that have an unreleased application to
      // this invoice reference. The invoice counts as already paid only when at least one such
      // payment is not balanced; only balanced ones, or none, give false.
      PXResultset<ARPayment> Sels = PXSelectJoin<ARPayment,
        InnerJoin<ARAdjust, On<ARPayment.refNbr, Equal<ARAdjust.adjgRefNbr>, And<ARAdjust.adjdRefNbr, Equal<Required<ARAdjust.adjdRefNbr>>, And<ARAdjust.released, Equal<False>>>>>,
        Where<ARPayment.status, Equal<ARDocStatus.balanced>, Or<ARPayment.status, Equal<ARDocStatus.hold>, Or<ARPayment.status, Equal<ARDocStatus.open>>>>>
        .Select(this, invoiceRefNbr);

      if (Sels == null)
        return false;

      // The join gives one row per unreleased application, so the same payment can appear more
      // than once.
      var lBalancedPayments = Sels.RowCast<ARPayment>().
        Where(e => e.Status == ARDocStatus.Balanced).
        ToList();

      // For one balanced and one open payment the counts are 1 and 2, so the invoice is treated as
      // paid; with no rows both counts are 0 and the result is false.
      if (lBalancedPayments.Count != Sels.Count)
        return true;

      return false;

    }

    /// <summary>
    /// Returns the number unchanged when it already contains a dash; otherwise it joins the first
    /// run of letters and the digits after it with a dash.
    /// </summary>
    public virtual string GetDashedInvoiceNbr(string invoiceNbr)
    {
      if (!invoiceNbr.Contains('-'))
      {
        // "INV123" gives "INV-123" and "AB12CD34" gives "AB-12"; a number with no letters before
        // digits, such as "12345", gives "-".
        Regex test = new Regex(@"([a-zA-Z]+)(\d+)");
        Match match = test.Match(invoiceNbr);
        return (match.Groups[1].Value + "-" + match.Groups[2].Value);
      }

      return invoiceNbr;
    }

    /// <summary>
    /// Does nothing for a null cache or line or an empty new number.
    /// </summary>
    public virtual void UpdatePaymentLineWithNewInvoiceNbr(PXCache cache, QUAVEROPaymentLine paymentLine, string newInvoiceNbr)
    {
      if (cache == null || paymentLine == null || string.IsNullOrEmpty(newInvoiceNbr))
        return;

      // The previous value is kept before being replaced, and the row is written back through the
      // given cache.
      paymentLine.OrigInvoiceNbr = paymentLine.InvoiceNbr;
      paymentLine.InvoiceNbr = newInvoiceNbr;

      cache.Update(paymentLine);
    }

    /// <summary>
    /// Returns an empty string when either part is null, which the search methods treat as nothing
    /// to find.
    /// </summary>
    public virtual string GetInvoiceWithPrefix(string invoiceNbr, string prefix)
    {
      if (invoiceNbr == null || prefix == null)
        return string.Empty;

      return prefix + invoiceNbr;
    }

    /// <summary>
    /// Pads the number with zeros to the length of the LastNbr of the earliest-starting sequence of
    /// the invoice or credit/adjustment numbering. Other types, a missing setup or a missing
    /// sequence leave it unchanged; a null input gives an empty string.
    /// </summary>
    public virtual string GetInvoiceNbrWithLeadingZeros(string invoiceNbr, string type)
    {
      if (invoiceNbr == null || type == null)
        return string.Empty;

      // With no AR preferences loaded the number is returned as is.
      ARSetup arSetup = ARSetup?.Current;

      if (arSetup == null)
        return invoiceNbr;

      string numberingID = null;
      if (type == ARDocType.Invoice)
      {
        numberingID = arSetup.InvoiceNumberingID;
      } else if (type == ARDocType.CreditMemo)
      {
        numberingID = arSetup.CreditAdjNumberingID;
      }

      if (numberingID != null)
      {
        NumberingSequence sequence = PXSelect<NumberingSequence,
          Where<NumberingSequence.numberingID, Equal<Required<NumberingSequence.numberingID>>>,
          OrderBy<Asc<NumberingSequence.startDate>>>.Select(this, numberingID);

        if (sequence != null)
        {
          // With LastNbr "000123" the length is 6 and "45" becomes "000045"; PadLeft never
          // shortens, so longer numbers stay as they are.
          int length = sequence.LastNbr.Length;
          invoiceNbr = invoiceNbr.PadLeft(length, '0');
        }
      }

      return (invoiceNbr);
    }

    /// <summary>
    /// Looks among the given customer's documents first and then among all customers; an empty
    /// number gives null at once.
    /// </summary>
    public virtual ARInvoice SearchForInvoiceDocument(string invoiceNbr, int? customerID)
    {
      if (string.IsNullOrEmpty(invoiceNbr))
        return null;

      ARInvoice result = SearchByReferenceAndCustomer(invoiceNbr, customerID);
      if (result == null)
        result = SearchByReference(invoiceNbr);

      return result;
    }

    /// <summary>
    /// Released credit memo, invoice or debit memo, not closed or voided, with this exact number
    /// and customer; document type is not part of the key, so the first row wins if two types share
    /// a number.
    /// </summary>
    public virtual ARInvoice SearchByReferenceAndCustomer(string invoiceNbr, int? customerID)
    {
      if (string.IsNullOrEmpty(invoiceNbr))
        return null;

      return PXSelect<ARInvoice, Where2<Where<ARInvoice.docType, Equal<ARDocType.creditMemo>,
        Or<ARInvoice.docType, Equal<ARDocType.invoice>, Or<ARInvoice.docType, Equal<ARDocType.debitMemo>>>>,
        And<ARInvoice.released, Equal<True>,
        And<ARInvoice.status, NotEqual<ARDocStatus.closed>,
        And<ARInvoice.status, NotEqual<ARDocStatus.voided>,
        And<ARInvoice.refNbr, Equal<Required<ARInvoice.refNbr>>,
        And<ARInvoice.customerID, Equal<Required<ARInvoice.customerID>>>>>>>>>.Select(this, invoiceNbr, customerID);
    }

    /// <summary>
    /// Same as SearchByReferenceAndCustomer without the customer condition; the first released,
    /// open document with the number is returned.
    /// </summary>
    public virtual ARInvoice SearchByReference(string invoiceNbr)
    {
      if (string.IsNullOrEmpty(invoiceNbr))
        return null;

      return PXSelect<ARInvoice, Where2<Where<ARInvoice.docType, Equal<ARDocType.creditMemo>,
        Or<ARInvoice.docType, Equal<ARDocType.invoice>, Or<ARInvoice.docType, Equal<ARDocType.debitMemo>>>>,
        And<ARInvoice.released, Equal<True>,
        And<ARInvoice.status, NotEqual<ARDocStatus.closed>,
        And<ARInvoice.status, NotEqual<ARDocStatus.voided>,
        And<ARInvoice.refNbr, Equal<Required<ARInvoice.refNbr>>>>>>>>.Select(this, invoiceNbr);
    }

    /// <summary>
    /// Copies customer and document details onto the given row by joining Customer to ARInvoice on
    /// document type and number; the row is changed in place without a cache update, and nothing
    /// changes when no match is found.
    /// </summary>
    public virtual void SetARInvoiceAndCustomerInfo(PXGraph graph, QUAVEROPaymentInvoice row, string docType, string ARRefNbr)
    {
      if (row == null)
        return;

      PXResult<Customer, ARInvoice> info = (PXResult<Customer, ARInvoice>)PXSelectJoin<Customer,
                InnerJoin<ARInvoice,
                On<ARInvoice.customerID, Equal<Customer.bAccountID>>>,
                Where<ARInvoice.docType, Equal<Required<ARInvoice.docType>>,
                And<ARInvoice.refNbr, Equal<Required<ARInvoice.refNbr>>>>>.
                Select(graph, docType, ARRefNbr).FirstOrDefault();

      Customer AR_Customer = info;
      ARInvoice AR_Invoice = info;

      if (AR_Customer != null)
      {
        // Write-off is allowed only for a customer with small-balance write-off on, a positive
        // limit, and a document that is not a credit memo.
        row.SmallBalanceAllow = AR_Customer.SmallBalanceAllow == true && AR_Customer.SmallBalanceLimit > 0 && row.DocType != ARDocType.CreditMemo;
        row.BranchID = AR_Invoice.BranchID;
        row.CustomerID = AR_Invoice.CustomerID;
        row.CustomerCD = AR_Customer.AcctCD;
        row.CuryOrigDocAmt = AR_Invoice.CuryOrigDocAmt;
        row.CustomerName = AR_Customer.AcctName;
        row.DocDate = AR_Invoice.DocDate;
        row.DueDate = AR_Invoice.DueDate;
        row.DocDesc = AR_Invoice.DocDesc;
        row.CuryID = AR_Invoice.CuryID;
      }
    }

    /// <summary>
    /// A valid first line is a record of type "1" no longer than 80 characters.
    /// </summary>
    public virtual bool IsFirstLineValid(string line)
    {
      if (line == null)
        return false;

      return (line.Substring(0, 1) == "1") && !(line.Length > 80);
    }

    /// <summary>
    /// Record types 1, 2 and 4 to 9 are accepted; type 3 and anything else are not.
    /// </summary>
    public virtual bool IsLineRecordTypeValid(string line)
    {
      if (line == null)
        return false;

      return (line.Substring(0, 1) == "1") || (line.Substring(0, 1) == "2") || (line.Substring(0, 1) == "4") || (line.Substring(0, 1) == "5") || (line.Substring(0, 1) == "6") || (line.Substring(0, 1) == "7") || (line.Substring(0, 1) == "8") || (line.Substring(0, 1) == "9");
    }

    /// <summary>
    /// Parses one fixed-width lockbox record by its first character, with zero-based offsets. Types
    /// 1, 5 and 6 store header, batch and remittance values in BAIFile, and type 4 creates a
    /// payment line from those stored values plus its own item, invoice number and amount, so
    /// records must arrive in file order with the same BAIFile. Any exception, such as a line too
    /// short for its offsets, gives false.
    /// </summary>
    public virtual bool ProcessLine(string line, CWLBBAIFile BAIFile)
    {
      if (line == null)
        return false;

      try
      {
        if (line.Substring(0, 1) == "1")
        {
          // Type 1: origin code at offset 13 (10 characters) and deposit date at offset 23 (6
          // characters, yyMMdd).
          BAIFile.OriginCode = line.Substring(13, 10).Trim();
          BAIFile.DepositDate = line.Substring(23, 6).Trim();
        } else if (line.Substring(0, 1) == "5")
        {
          BAIFile.BatchNbr = line.Substring(1, 3).Trim();
          BAIFile.LockboxNbr = line.Substring(7, 7).Trim();
        } else if (line.Substring(0, 1) == "6")
        {
          // Type 6: remittance amount, routing ID, account number, check number, and the remitter
          // name from offset 50 to the end of the line.
          BAIFile.RemittanceAmt = line.Substring(7, 10).Trim();
          BAIFile.RemittanceID = line.Substring(17, 9).Trim();
          BAIFile.AccountNbr = line.Substring(26, 14).Trim();
          BAIFile.CheckNbr = line.Substring(40, 10).Trim();
          BAIFile.RemitterName = line.Substring(50).Trim();
        } else if (line.Substring(0, 1) == "4")
        {
          // Type 4 inserts a line into the cache first, then fills a copy and updates it.
          QUAVEROPaymentLine row = (QUAVEROPaymentLine)PaymentLines.Cache.Insert();
          row = (QUAVEROPaymentLine)PaymentLines.Cache.CreateCopy(row);

          decimal tempDecimal = 0;
          DateTime tempDateTime = new DateTime();

          row.BatchID = BAIFile.BatchNbr;
          row.BatchItemID = line.Substring(4, 3).Trim();
          row.CustomerFileDescription = BAIFile.RemitterName;
          row.ABART = BAIFile.RemittanceID;
          row.AcctNbr = BAIFile.AccountNbr;
          row.CheckNbr = BAIFile.CheckNbr;
          // Amounts are in cents: "0000012345" gives 123.45; text that does not parse leaves the
          // amount unset.
          if (decimal.TryParse(BAIFile.RemittanceAmt, out tempDecimal))
            row.CuryCheckAmount = (tempDecimal / 100);

          // The deposit date "240131" would give 31 January; a date that does not parse leaves
          // PaymentDate unset.
          if (DateTime.TryParseExact(BAIFile.DepositDate, "yyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out tempDateTime))
            row.PaymentDate = tempDateTime;

          // Lines longer than 22 characters carry the invoice number at offset 11 (10 characters)
          // and an amount from offset 21 of up to 11 characters; shorter lines give only the
          // invoice number from offset 11.
          if (line.Length > 22)
          {
            row.InvoiceNbr = line.Substring(11, 10).Trim();

            if (decimal.TryParse(line.Substring(21, Math.Min(11, line.Length - 21)).Trim(), out tempDecimal))
              row.CuryInvoiceAmount = (tempDecimal / 100);
          } else
          {
            row.InvoiceNbr = line.Substring(11).Trim();
          }
          PaymentLines.Cache.Update(row);

        }
      } catch (Exception)
      {
        return false;
      }
      return true;
    }

    #endregion

    #region Event Handlers

    #region Payment Events

    /// <summary>
    /// The license result is computed once, when the filter row is first inserted, and only if
    /// IsLicensed is not already set.
    /// </summary>
    protected virtual void _(Events.RowInserting<QUAVEROLicense> e)
    {
      var row = e.Row;
      if (row == null) return;

      if (!row.IsLicensed.HasValue)
      {
        row.IsLicensed = CWLicensingMaint.CheckLicense(this, "LOCKBOX", "24R1.1.010.0002");
      }
    }

    /// <summary>
    /// The header's check total defaults to CalculateCheckTotalAmt over its saved lines.
    /// </summary>
    protected virtual void _(Events.FieldDefaulting<QUAVEROPayment.curyCheckTotalAmount> e)
    {
      if (e.Row == null) return;
      e.NewValue = CalculateCheckTotalAmt((QUAVEROPayment)e.Row);
    }

    /// <summary>
    /// An unlicensed state shows an error on the header's reference number, and a licensed state
    /// clears it. The upload button is shown only when EnableFileSchema is set, and document lookup
    /// is enabled only for a header whose LBPaymentID is positive.
    /// </summary>
    protected virtual void _(Events.RowSelected<QUAVEROPayment> e)
    {
      if (e.Row == null) return;
      if (License.Current.IsLicensed == true)
      {
        e.Cache.RaiseExceptionHandling<QUAVEROPayment.refNbr>(e.Row, string.Empty, null);
      }
      else
      {
        e.Cache.RaiseExceptionHandling<QUAVEROPayment.refNbr>(e.Row, string.Empty, new PXSetPropertyException(e.Row , "No valid Lockbox license key was found, please correct.", PXErrorLevel.Error));
      }
      uploadBankFile.SetVisible(QUAVEROSetup.Current.EnableFileSchema == true);
      documentLookup.SetEnabled(e.Row.LBPaymentID > 0);
    }

    /// <summary>
    /// After each save the total is worked out again from the lines and set on the row directly,
    /// without a cache update.
    /// </summary>
    protected virtual void _(Events.RowPersisted<QUAVEROPayment> e)
    {
      if (e.Row == null) return;
      e.Row.CuryCheckTotalAmount = CalculateCheckTotalAmt(e.Row);
    }

    #endregion

    #region QUAVEROPaymentLine Events

    /// <summary>
    /// Turning on the application flag turns off the payment and prepayment flags of the same line.
    /// </summary>
    protected virtual void _(Events.FieldUpdated<QUAVEROPaymentLine, QUAVEROPaymentLine.createPaymentApp> e)
    {
      if (e.Row == null) return;
      if (e.Row.CreatePaymentApp == true)
      {
        e.Cache.SetValueExt<QUAVEROPaymentLine.createPayment>(e.Row, false);
        e.Cache.SetValueExt<QUAVEROPaymentLine.createPrePayment>(e.Row, false);
      }
      // A change made in the UI is copied to every other line with the same CheckNbr. Those
      // updates come from code, so each sibling clears its own other flags here without spreading
      // the change again.
      if (e.ExternalCall)
      {
        // If the field is changed from the UI, update all matching rows.
        foreach (var row in PaymentLines.Select().RowCast<QUAVEROPaymentLine>().Where(x => x.CheckNbr == e.Row.CheckNbr && x.LineNbr != e.Row.LineNbr))
        {
          var newRow = (QUAVEROPaymentLine)PaymentLines.Cache.CreateCopy(row);
          newRow.CreatePaymentApp = e.Row.CreatePaymentApp;
          e.Cache.Update(newRow);
        }
        PaymentLines.View.RequestRefresh();
      }
    }

    /// <summary>
    /// Turning on the payment flag turns off the prepayment flag, and a UI change is copied to the
    /// other lines of the check.
    /// </summary>
    protected virtual void _(Events.FieldUpdated<QUAVEROPaymentLine, QUAVEROPaymentLine.createPayment> e)
    {
      if (e.Row == null) return;
      if (e.Row.CreatePayment == true)
      {
        e.Cache.SetValueExt<QUAVEROPaymentLine.createPrePayment>(e.Row, false);
      }
      if (e.ExternalCall)
      {
        // If the field is changed from the UI, update all matching rows.
        foreach (var row in PaymentLines.Select().RowCast<QUAVEROPaymentLine>().Where(x => x.CheckNbr == e.Row.CheckNbr && x.LineNbr != e.Row.LineNbr))
        {
          var newRow = (QUAVEROPaymentLine)PaymentLines.Cache.CreateCopy(row);
          newRow.CreatePayment = e.Row.CreatePayment;
          e.Cache.Update(newRow);
        }
        PaymentLines.View.RequestRefresh();
      }
    }

    /// <summary>
    /// Turning on the prepayment flag turns off the payment flag, and a UI change is copied to the
    /// other lines of the check.
    /// </summary>
    protected virtual void _(Events.FieldUpdated<QUAVEROPaymentLine, QUAVEROPaymentLine.createPrePayment> e)
    {
      if (e.Row == null) return;
      if (e.Row.CreatePrePayment == true)
      {
        e.Cache.SetValueExt<QUAVEROPaymentLine.createPayment>(e.Row, false);
      }
      if (e.ExternalCall)
      {
        // If the field is changed from the UI, update all matching rows.
        foreach (var row in PaymentLines.Select().RowCast<QUAVEROPaymentLine>().Where(x => x.CheckNbr == e.Row.CheckNbr && x.LineNbr != e.Row.LineNbr))
        {
          var newRow = (QUAVEROPaymentLine)PaymentLines.Cache.CreateCopy(row);
          newRow.CreatePrePayment = e.Row.CreatePrePayment;
          e.Cache.Update(newRow);
        }
        PaymentLines.View.RequestRefresh();
      }
    }

    /// <summary>
    /// A UI tick or untick also applies to the other unmatched lines of the same check; matched
    /// lines keep their selection.
    /// </summary>
    protected virtual void _(Events.FieldUpdated<QUAVEROPaymentLine, QUAVEROPaymentLine.selected> e)
    {
      if (e.Row == null) return;
      if (e.ExternalCall)
      {
        // If the field is changed from the UI, update all matching rows.
        foreach (var row in PaymentLines.Select().RowCast<QUAVEROPaymentLine>().Where(x => x.CheckNbr == e.Row.CheckNbr && x.LineNbr != e.Row.LineNbr
        && x.Matched == false))
        {
          e.Cache.SetValueExt<QUAVEROPaymentLine.selected>(row, e.Row.Selected);
        }
        PaymentLines.View.RequestRefresh();
      }
    }

    /// <summary>
    /// When the line points at an existing AR payment, the payment, applied and unapplied amounts
    /// are set from that payment's balance; when no payment is found, everything stays unapplied.
    /// </summary>
    protected virtual void _(Events.FieldUpdated<QUAVEROPaymentLine, QUAVEROPaymentLine.paymentRefNbr> e)
    {
      if (e.Row == null) return;

      ARPayment paymentRow = PXSelect<ARPayment, Where<ARPayment.docType, Equal<Required<ARPayment.docType>>,
                                                  And<ARPayment.refNbr, Equal<Required<ARPayment.refNbr>>>>>.Select(this, e.Row.PaymentDocType, e.Row.PaymentRefNbr);

      if (paymentRow != null)
      {
        // Balance 150 against invoice 100 gives payment 100, unapplied 0 and applied 100.
        if (paymentRow.CuryDocBal >= e.Row.InvoiceAmount)
        {
          e.Cache.SetValueExt<QUAVEROPaymentLine.curyPaymentAmount>(e.Row, e.Row.CuryInvoiceAmount);
          e.Cache.SetValueExt<QUAVEROPaymentLine.curyunappliedAmount>(e.Row, 0m);
          e.Cache.SetValueExt<QUAVEROPaymentLine.curyAppliedAmount>(e.Row, e.Row.CuryInvoiceAmount);
        } else
        {
          // When the balance is short, the payment amount is the whole balance, and unapplied and
          // applied use the line's PaymentAmount.
          e.Cache.SetValueExt<QUAVEROPaymentLine.curyPaymentAmount>(e.Row, paymentRow.CuryDocBal);
          e.Cache.SetValueExt<QUAVEROPaymentLine.curyunappliedAmount>(e.Row, e.Row.CuryInvoiceAmount - e.Row.PaymentAmount);
          e.Cache.SetValueExt<QUAVEROPaymentLine.curyAppliedAmount>(e.Row, e.Row.PaymentAmount);
        }
      } else
      {
        // With no payment found, payment and applied are 0 and the whole invoice amount is
        // unapplied.
        e.Cache.SetValueExt<QUAVEROPaymentLine.curyPaymentAmount>(e.Row, 0m);
        e.Cache.SetValueExt<QUAVEROPaymentLine.curyunappliedAmount>(e.Row, e.Row.CuryInvoiceAmount);
        e.Cache.SetValueExt<QUAVEROPaymentLine.curyAppliedAmount>(e.Row, 0m);
      }
    }

    /// <summary>
    /// Inserting a line recalculates the header's curyTotal from all lines.
    /// </summary>
    protected virtual void _(Events.RowInserted<QUAVEROPaymentLine> e)
    {
      if (e.Row == null) return;

      var checkTotal = CalcCheckTotal();
      PaymentRecords.Cache.SetValueExt<QUAVEROPayment.curyTotal>(PaymentRecords.Current, checkTotal);
    }

    /// <summary>
    /// Updating a line recalculates the header's curyTotal in the same way.
    /// </summary>
    protected virtual void _(Events.RowUpdated<QUAVEROPaymentLine> e)
    {
      if (e.Row == null) return;

      var checkTotal = CalcCheckTotal();

      PaymentRecords.Cache.SetValueExt<QUAVEROPayment.curyTotal>(PaymentRecords.Current, checkTotal);
    }

    /// <summary>
    /// Takes the first line's CheckAmount for each pair of CheckLink and CheckNbr and sums them,
    /// ignoring nulls. Three lines of check 1001 at 500 with link "0001" give 500; if one of them
    /// has link "0002", the check counts twice and gives 1000.
    /// </summary>
    private decimal? CalcCheckTotal()
    {
      return PaymentLines
        .Select()
        .RowCast<QUAVEROPaymentLine>()
        .GroupBy(x => new { x.CheckLink, x.CheckNbr })
        .Select(x => new
        {
          x.Key.CheckNbr,
          GrCheckAmt = x.ToList().First().CheckAmount
        })
        .Sum(z => z.GrCheckAmt);
    }

    protected virtual void _(Events.RowSelecting<QUAVEROPaymentLine> e)
    {
    }

    /// <summary>
    /// Once a line is processed, its three create flags can no longer be changed.
    /// </summary>
    protected virtual void _(Events.RowSelected<QUAVEROPaymentLine> e)
    {
      if (e.Row == null) return;
      
      PXUIFieldAttribute.SetEnabled<QUAVEROPaymentLine.createPayment>(e.Cache, e.Row, e.Row.PaymentProcessed == false);
      PXUIFieldAttribute.SetEnabled<QUAVEROPaymentLine.createPaymentApp>(e.Cache, e.Row, e.Row.PaymentProcessed == false);
      PXUIFieldAttribute.SetEnabled<QUAVEROPaymentLine.createPrePayment>(e.Cache, e.Row, e.Row.PaymentProcessed == false);
    }

    #endregion

    #region QUAVEROPaymentInvoice Events

    /// <summary>
    /// A new write-off amount recomputes DocBal from the live balance; balance 500 with PayAmount
    /// 480 and write-off 20 gives 0.
    /// </summary>
    protected virtual void _(Events.FieldUpdated<QUAVEROPaymentInvoice, QUAVEROPaymentInvoice.wOAmt> e)
    {
      if (e.Row == null) return;
      ARInvoice arInvoice = PXSelect<ARInvoice, Where<ARInvoice.docType, Equal<Required<ARInvoice.docType>>, And<ARInvoice.refNbr, Equal<Required<ARInvoice.refNbr>>>>>
                                   .Select(this, e.Row.DocType, e.Row.ARRefNbr);

      if (arInvoice != null)
      {
        e.Row.DocBal = arInvoice.CuryDocBal - e.Row.PayAmount - e.Row.WOAmt;
      }
    }

    /// <summary>
    /// Rows are filled with customer and document details each time they are read; the query runs
    /// inside a PXConnectionScope because RowSelecting runs while the rows are being read from the
    /// database.
    /// </summary>
    protected virtual void _(Events.RowSelecting<QUAVEROPaymentInvoice> e)
    {
      if (e.Row == null) return;
      using (new PXConnectionScope())
      {
        SetARInvoiceAndCustomerInfo(this, e.Row, e.Row.DocType, e.Row.ARRefNbr);
      }

    }

    /// <summary>
    /// Write-off amount and reason are editable only where SetARInvoiceAndCustomerInfo allowed a
    /// small-balance write-off.
    /// </summary>
    protected virtual void _(Events.RowSelected<QUAVEROPaymentInvoice> e)
    {
      if (e.Row == null) return;
      PXUIFieldAttribute.SetEnabled<QUAVEROPaymentInvoice.wOAmt>(e.Cache, e.Row, e.Row.SmallBalanceAllow == true);
      PXUIFieldAttribute.SetEnabled<QUAVEROPaymentInvoice.writeOffReasonCode>(e.Cache, e.Row, e.Row.SmallBalanceAllow == true);
    }

    /// <summary>
    /// A row inserted with both document type and number gets its details at once.
    /// </summary>
    protected virtual void _(Events.RowInserted<QUAVEROPaymentInvoice> e)
    {
      if (e.Row == null) return;
      if (!string.IsNullOrEmpty(e.Row.DocType) && !string.IsNullOrEmpty(e.Row.ARRefNbr))
        SetARInvoiceAndCustomerInfo(this, e.Row, e.Row.DocType, e.Row.ARRefNbr);
    }

    /// <summary>
    /// Details are refreshed only when the document type or number changes.
    /// </summary>
    protected virtual void _(Events.RowUpdated<QUAVEROPaymentInvoice> e)
    {
      if (e.Row == null) return;
      if (e.OldRow.DocType != e.Row.DocType || e.OldRow.ARRefNbr != e.Row.ARRefNbr)
        SetARInvoiceAndCustomerInfo(this, e.Row, e.Row.DocType, e.Row.ARRefNbr);


    }

    /// <summary>
    /// Before save, a write-off larger than the customer's small-balance limit is flagged on the
    /// WOAmt field.
    /// </summary>
    protected virtual void _(Events.RowPersisting<QUAVEROPaymentInvoice> e)
    {
      if (e.Row == null) return;

      var info = PXSelectJoin<Customer,
                InnerJoin<ARInvoice,
                On<ARInvoice.customerID, Equal<Customer.bAccountID>>>,
                Where<ARInvoice.docType, Equal<Required<ARInvoice.docType>>,
                And<ARInvoice.refNbr, Equal<Required<ARInvoice.refNbr>>>>>.
                Select(this, e.Row.DocType, e.Row.ARRefNbr);

      Customer AR_Customer = info;

      // The limit check applies only to customers with write-off allowed, a positive limit, and a
      // document that is not a credit memo.
      bool invalidValueStandard = AR_Customer?.SmallBalanceAllow == true && AR_Customer.SmallBalanceLimit > 0 && e.Row.DocType != ARDocType.CreditMemo;

      if (AR_Customer != null && invalidValueStandard)
      {
        // The absolute value is compared, so with limit 10 a write-off of -12 is flagged.
        if (Math.Abs((decimal)e.Row.WOAmt) > AR_Customer.SmallBalanceLimit)
          e.Cache.RaiseExceptionHandling<QUAVEROPaymentInvoice.wOAmt>(e.Row, e.Row.WOAmt, new PXSetPropertyException(e.Row, "The customer's write-off limit {0} has been exceeded.", Math.Abs((decimal)e.Row.WOAmt).ToString()));
      }
    }

    #endregion

    #region ARInvoice Events

    /// <summary>
    /// Ticking an AR document in the lookup that is already in the matched grid, with the same type
    /// and number, shows a row warning and undoes the tick, so InsertDocument cannot add it twice.
    /// </summary>
    protected virtual void _(Events.FieldVerifying<ARInvoice, ARInvoice.selected> e)
    {
      if (e.Row == null) return;
      foreach (var x in InvoiceMatched.Select().RowCast<QUAVEROPaymentInvoice>().Where(x => x.DocType == e.Row.DocType && x.ARRefNbr == e.Row.RefNbr))
      {
        if ((bool?)e.NewValue == true)
        {
          e.Cache.RaiseExceptionHandling<ARInvoice.refNbr>(e.Row, e.Row.RefNbr, new PXSetPropertyException(e.Row, QUAVEROMessages.QUAVEROError.INVOICE_USED, PXErrorLevel.RowWarning));
          e.NewValue = false;
        }
      }
    }
    #endregion

    #endregion
  }
}
