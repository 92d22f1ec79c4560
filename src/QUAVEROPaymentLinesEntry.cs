/*
 * Imports lockbox payment lines into a staging table and turns them into one new lockbox payment.
 * An import (guarded by a per-graph license flag) fills QUAVEROPaymentLineImport rows and resolves
 * each row's customer from its file description. The createNewLockboxPayment action then runs a
 * long operation with fresh graphs: it creates one payment header, copies every staged row into a
 * payment line, deletes the staged rows, saves both graphs and redirects to the new payment.
 */
using System;
using PX.Data;
using AlvinixLicensing;
using PX.Objects.AR;
using PX.Objects.CR;

namespace Alvinix.LB
{
    public class QUAVEROPaymentLinesEntry : PXGraph<QUAVEROPaymentLinesEntry, QUAVEROPaymentLineImport>
    {
        #region Data Member
        /// <summary>
        /// Holds one unsaved QUAVEROLicense row whose IsLicensed flag is filled in by the
        /// RowInserting handler below when the filter row is created.
        /// </summary>
        public PXFilter<QUAVEROLicense> License;

        [PXFilterable]
        [PXViewName(QUAVEROMessages.QUAVEROFriendlyViewName.CWLBPAYMENT_LINES)]
        [PXImport(typeof(QUAVEROPaymentLine))]
        public PXSelect<QUAVEROPaymentLineImport> PaymentLineImportRecords;

        /// <summary>
        /// The action builds a single payment from all saved staging rows; the popup refresh on
        /// close reloads this screen so the deleted staging rows disappear.
        /// </summary>
        public PXAction<QUAVEROPaymentLineImport> createNewLockboxPayment;
        [PXUIField(DisplayName = "Create New Lockbox Payment", MapEnableRights = PXCacheRights.Select, MapViewRights = PXCacheRights.Select)]
        [PXButton(OnClosingPopup = PXSpecialButtonType.Refresh)]
        public virtual System.Collections.IEnumerable CreateNewLockboxPayment(PXAdapter adapter)
        {
            // Only an explicit false stops the action; a null IsLicensed passes this comparison.
            if (License.Current.IsLicensed == false)
                return adapter.Get();

            // The delegate runs in the background with its own graph instances, so it works only
            // on staging rows already saved to the database, not on unsaved edits in this screen's
            // cache.
            PXLongOperation.StartOperation(this, delegate ()
            {
                // The payment header is inserted and made Current before any line is added, so
                // every line is inserted while that one payment is current; with no staging rows,
                // a payment with no lines is still saved.
                QUAVEROPaymentEntry pmtEntryGraph = PXGraph.CreateInstance<QUAVEROPaymentEntry>();
                QUAVEROPaymentLinesEntry pmtLinesEntryGraph = PXGraph.CreateInstance<QUAVEROPaymentLinesEntry>();

                var importLines = pmtLinesEntryGraph.PaymentLineImportRecords.Select();

                // Insert payment
                pmtEntryGraph.PaymentRecords.Current = pmtEntryGraph.PaymentRecords.Insert((QUAVEROPayment)pmtEntryGraph.PaymentRecords.Cache.CreateInstance());

                foreach (PXResult<QUAVEROPaymentLineImport> imp in importLines)
                {
                    QUAVEROPaymentLineImport importRow = (QUAVEROPaymentLineImport)imp;

                    // Create Payment Detail Line
                    QUAVEROPaymentLine pmtLineRecord = (QUAVEROPaymentLine)pmtEntryGraph.PaymentLines.Cache.CreateInstance();
                    // Field values come from the import row, but the row is created by the payment
                    // graph's cache and inserted there, so that graph's defaults and events apply
                    // on Insert.
                    pmtLinesEntryGraph.CopyImportLineToPaymentLine(importRow, pmtLineRecord);
                    pmtLineRecord = pmtEntryGraph.PaymentLines.Insert(pmtLineRecord);

                    //Remove Processed rec from Import table
                    pmtLinesEntryGraph.PaymentLineImportRecords.Cache.Delete(importRow);
                }

                // The payment is saved before the staging deletions; if this save throws, the
                // delegate stops and the staging rows stay in place.
                pmtEntryGraph.Actions.PressSave();
                pmtLinesEntryGraph.Actions.PressSave();

                // Throwing the redirect at the end of the long operation opens the newly saved
                // payment once the operation completes.
                throw new PXRedirectRequiredException(pmtEntryGraph, null);
            }
            );

            return adapter.Get();
        }
        /// <summary>
        /// Does nothing when either row is null; otherwise overwrites the target's fields and
        /// returns nothing, since the caller inserts the target afterward.
        /// </summary>
        public virtual void CopyImportLineToPaymentLine(QUAVEROPaymentLineImport importRow, QUAVEROPaymentLine paymentLineRow)
        {
            if (paymentLineRow != null && importRow != null)
            {
                // Lines created from an import are always marked as manually matched.
                paymentLineRow.MatchType = CWLBIDs.QUAVEROMatchType.MANUAL;
                paymentLineRow.BatchID = importRow.BatchID;
                paymentLineRow.BatchItemID = importRow.BatchItemID;
                paymentLineRow.ABART = importRow.ABART;
                paymentLineRow.AcctNbr = importRow.AcctNbr;
                // Import amounts carry no Cury prefix and are written into the currency-amount
                // fields of the payment line.
                paymentLineRow.CuryAppliedAmount = importRow.AppliedAmount;
                paymentLineRow.CuryCheckAmount = importRow.CheckAmount;
                paymentLineRow.CuryInvoiceAmount = importRow.InvoiceAmount;
                paymentLineRow.CheckLink = importRow.CheckLink;
                paymentLineRow.CheckNbr = importRow.CheckNbr;
                paymentLineRow.PaymentDate = importRow.PaymentDate;
                paymentLineRow.CheckLinkAppNbr = importRow.CheckLinkAppNbr;
                paymentLineRow.CustomerID = importRow.CustomerID;
                paymentLineRow.CustomerFileDescription = importRow.CustomerFileDescription;
                paymentLineRow.InvoiceDate = importRow.InvoiceDate;
                paymentLineRow.InvoiceNbr = importRow.InvoiceNbr;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// The license is checked only when IsLicensed is still null, so a value already on the row
        /// is kept and the check is not repeated for that row.
        /// </summary>
        protected virtual void _(Events.RowInserting<QUAVEROLicense> e)
        {
            QUAVEROLicense row = e.Row as QUAVEROLicense;

            if (row == null) return;

            // Check License
            if (row.IsLicensed == null)
            {
                // The license check receives this graph plus fixed product and version arguments,
                // and its result becomes the flag the action tests.
                row.IsLicensed = CWLicensingMaint.CheckLicense(this, "LOCKBOX", "24R1.1.010.0002"); 
            }
        }

        protected virtual void _(Events.FieldUpdated<QUAVEROPaymentLineImport, QUAVEROPaymentLineImport.customerFileDescription> e)
        {
            // Resolves the customer only during an import, not when the description is typed in
            // the grid.
            if (IsImport)
            {
                // The text is lower-cased before the lookup; a null description finds no customer.
                Customer customerrecord = PXSelect<Customer, Where<Customer.acctCD, Equal<Required<Customer.acctCD>>>>.Select(this, e.Row.CustomerFileDescription?.ToLower());

                // Try user entered string as AcctCD
                if (customerrecord != null)
                {
                    // SetValueExt raises the customerID field events, passing the account code
                    // rather than an internal ID; the account code match wins over any name match.
                    e.Cache.SetValueExt<QUAVEROPaymentLineImport.customerID>(e.Row, customerrecord.AcctCD);
                }
                else
                {
                    // Try user entered string as AcctName
                    customerrecord = PXSelect<Customer, Where<Customer.acctName, Equal<Required<Customer.acctName>>>>.Select(this, e.Row.CustomerFileDescription?.ToLower());

                    // When neither the account code nor the account name matches, CustomerID keeps
                    // whatever value it already had.
                    if (customerrecord != null)
                    {
                        e.Cache.SetValueExt<QUAVEROPaymentLineImport.customerID>(e.Row, customerrecord.AcctCD);
                    }
                }
            }
        }                
        #endregion
    }
}
