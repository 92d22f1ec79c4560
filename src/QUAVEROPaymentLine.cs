/*
 * Defines one detail row of a lockbox payment document: a single payment record's check, invoice,
 * bank and customer data, and the flags that decide whether a payment, a prepayment or a payment
 * application is created for it. Each row is keyed by its parent's reference number and a line
 * number taken from the parent's line counter. Each row shares the parent's currency info, so
 * every Cury* amount is converted into its base-currency twin. Several amount fields keep running
 * totals on the parent QUAVEROPayment through SumCalc formulas, so inserting, editing or deleting
 * a row updates those totals in the same cache operation. Matched drives CreatePaymentApp, which
 * in turn decides whether CreatePayment and CreatePrePayment can be edited.
 */
using System;
using PX.Data;
using PX.Data.ReferentialIntegrity.Attributes;
using PX.Objects.CM;
using PX.Objects.CS;
using AR = PX.Objects.AR;
using CM = PX.Objects.CM;

namespace Alvinix.LB
{
    /// <summary>
    /// The record's identity is RefNbr plus LineNbr, as PK below declares. LBPaymentLineID is a
    /// separate database identity that is not part of the key. PXPrimaryGraph names
    /// QUAVEROSetupMaint as the graph the framework opens when a user navigates to one of these
    /// rows.
    /// </summary>
    [PXCacheName(QUAVEROMessages.QUAVEROCacheName.CWLBPAYMENT_LINES)]
    [PXPrimaryGraph(typeof(QUAVEROSetupMaint))]
    [Serializable]
    public class QUAVEROPaymentLine : PXBqlTable, IBqlTable
    {
        #region RefNbr

        /// <summary>
        /// Defaulted from the parent on insert only. DefaultForUpdate = false keeps an update from
        /// rewriting it. PXParent ties the line to its QUAVEROPayment, and the SumCalc roll-ups on the
        /// amount fields depend on that link.
        /// </summary>
        [PXDBString(15, IsKey = true, IsUnicode = true)]
        [PXUIField(DisplayName = "Lockbox Payment Nbr.", Visible = false, Enabled = false)]
        [PXDBDefault(typeof(QUAVEROPayment.refNbr), DefaultForUpdate = false)]
        [PXParent(typeof(
            Select<QUAVEROPayment,
            Where<QUAVEROPayment.refNbr, Equal<Current<QUAVEROPaymentLine.refNbr>>>>)
            )]
        public virtual string RefNbr
        {
            get;
            set;
        }

        /// <summary>
        /// BQL handle for RefNbr, used by the PXParent select above and by PK to address this
        /// column in queries.
        /// </summary>
        public abstract class refNbr : PX.Data.BQL.BqlString.Field<refNbr>
        {
        }
        #endregion

        #region LBPaymentID

        /// <summary>
        /// Copied from the parent's lBPaymentID. Unlike RefNbr, DefaultForUpdate is left at its
        /// default, so the parent's value is applied on update as well as on insert.
        /// </summary>
        [PXDBInt()]
        [PXDBDefault(typeof(QUAVEROPayment.lBPaymentID))]
        public virtual int? LBPaymentID
        {
            get;
            set;
        }
        public abstract class lBPaymentID : PX.Data.BQL.BqlInt.Field<lBPaymentID>
        {
        }
        #endregion
        #region LBPaymentLineID

        /// <summary>
        /// Database-generated identity. It is hidden and read-only on screen and plays no part in
        /// the key or the parent link.
        /// </summary>
        [PXDBIdentity()]
        [PXUIField(Visibility = PXUIVisibility.Invisible, Enabled = false)]
        public virtual int? LBPaymentLineID
        {
            get;
            set;
        }
        public abstract class lBPaymentLineID : PX.Data.BQL.BqlInt.Field<lBPaymentLineID>
        {
        }
        #endregion

        #region LineNbr

        /// <summary>
        /// PXLineNbr takes the next number from the parent's lineCntr and advances that counter.
        /// For example, with lineCntr at 3 a new row gets LineNbr 4 and the parent's counter
        /// becomes 4, so the parent must be saved together with its lines.
        /// </summary>
        [PXDBInt(IsKey = true)]
        [PXLineNbr(typeof(QUAVEROPayment.lineCntr))]
        [PXUIField(DisplayName = "Line Nbr.", Visible = false, Enabled = false)]
        public virtual int? LineNbr
        {
            get;
            set;
        }
        public abstract class lineNbr : PX.Data.BQL.BqlInt.Field<lineNbr>
        {
        }
        #endregion

        #region CuryInfoID

        /// <summary>
        /// Bound to the parent's curyInfoID, so every row of one payment converts at the same rate.
        /// Every PXDBCurrency field below reads this ID to fill its base-currency field.
        /// </summary>
        [PXDBLong]
        [CM.CurrencyInfo(typeof(QUAVEROPayment.curyInfoID))]
        public virtual Int64? CuryInfoID
        {
            get;
            set;
        }
        public abstract class curyInfoID : PX.Data.BQL.BqlLong.Field<curyInfoID>
        {
        }
        #endregion

        #region BatchID

        /// <summary>
        /// Read-only on screen.
        /// </summary>
        [PXDBString(15, IsUnicode = true)]
        [PXUIField(DisplayName = "Batch", Enabled = false)]
        public virtual String BatchID
        {
            get;
            set;
        }
        public abstract class batchID : PX.Data.BQL.BqlString.Field<batchID>
        {
        }
        #endregion

        #region BatchItemID

        [PXDBString(15, IsUnicode = true)]
        [PXUIField(DisplayName = "Batch Item", Enabled = false)]
        public virtual String BatchItemID
        {
            get;
            set;
        }
        public abstract class batchItemID : PX.Data.BQL.BqlString.Field<batchItemID>
        {
        }
        #endregion

        #region AcctNbr

        [PXDBString(50, IsUnicode = true)]
        [PXUIField(DisplayName = "Account Nbr")]
        public virtual String AcctNbr
        {
            get;
            set;
        }
        public abstract class acctNbr : PX.Data.BQL.BqlString.Field<acctNbr>
        {
        }
        #endregion

        #region ABART

        [PXDBString(50, IsUnicode = true)]
        [PXUIField(DisplayName = "ABA/RT#")]
        public virtual String ABART
        {
            get;
            set;
        }
        public abstract class aBART : PX.Data.BQL.BqlString.Field<aBART>
        {
        }
        #endregion

        #region Status

        /// <summary>
        /// New lines start with status "O". The allowed values come from
        /// QUAVEROListField_Status_Payment_Line.
        /// </summary>
        [PXDBString(1, IsFixed = true)]
        [QUAVEROListField_Status_Payment_Line.QUAVEROList()]
        [PXDefault(CWLBIDs.QUAVEROStatusPaymentLine.OPEN)]
        [PXUIField(DisplayName = "Status")]
        public virtual String Status
        {
            get;
            set;
        }
        /// <summary>
        /// Derives from the status list class rather than a plain BQL field type, so the field's
        /// BQL type and its list constants come from QUAVEROListField_Status_Payment_Line.
        /// </summary>
        public abstract class status : QUAVEROListField_Status_Payment_Line
        {
        }
        #endregion

        #region PaymentDate

        [PXDBDate()]
        [PXUIField(DisplayName = "Payment Date")]
        public virtual DateTime? PaymentDate
        {
            get;
            set;
        }
        public abstract class paymentDate : PX.Data.BQL.BqlDateTime.Field<paymentDate>
        {
        }
        #endregion

        #region PaymentDocType

        /// <summary>
        /// Three-character code limited to the QUAVEROPaymentList values. It is also the
        /// document-type filter of the PaymentRefNbr selector, so changing it changes which
        /// payments that lookup offers.
        /// </summary>
        [PXDBString(3, IsFixed = true)]
        [QUAVEROPaymentList()]
        [PXUIField(DisplayName = "Payment Type")]
        public virtual String PaymentDocType
        {
            get;
            set;
        }
        public abstract class paymentDocType : PX.Data.BQL.BqlString.Field<paymentDocType>
        {
        }
        #endregion

        #region PaymentRefNbr

        /// <summary>
        /// The lookup offers only AR payments whose type equals this row's PaymentDocType, whose
        /// customer equals this row's CustomerID, and whose status is balanced or open. The mask
        /// upper-cases input to at most 15 characters. PXUIEnabled makes the field editable only
        /// while Matched is false; that rule affects the screen only, not values set in code.
        /// </summary>
        [PXDBString(15, IsUnicode = true, InputMask = ">CCCCCCCCCCCCCCC")]
        [PXUIField(DisplayName = "Payment Reference Nbr.")]
        [PXSelector(typeof(Search<AR.ARPayment.refNbr,
                           Where<AR.ARPayment.docType, Equal<Current<QUAVEROPaymentLine.paymentDocType>>,
                           And<AR.ARPayment.customerID,Equal<Current<QUAVEROPaymentLine.customerID>>,
                           And<Where<AR.ARPayment.status, Equal<AR.ARDocStatus.balanced>,
                               Or<AR.ARPayment.status, Equal<AR.ARDocStatus.open>>>>>>>))]
        [PXUIEnabled(typeof(Where<matched, Equal<False>>))]
        public virtual String PaymentRefNbr
        {
            get;
            set;
        }
        public abstract class paymentRefNbr : PX.Data.BQL.BqlString.Field<paymentRefNbr>
        {
        }
        #endregion

        #region MatchType

        /// <summary>
        /// Starts as NOT_MATCHED and cannot be edited on screen.
        /// </summary>
        [PXDBString(1, IsFixed = true)]
        [QUAVEROListField_MatchType.QUAVEROList()]
        [PXDefault(CWLBIDs.QUAVEROMatchType.NOT_MATCHED)]
        [PXUIField(DisplayName = "Match Type", Enabled = false)]
        public virtual String MatchType
        {
            get;
            set;
        }
        public abstract class matchType : QUAVEROListField_MatchType
        {
        }
        #endregion

        #region CustomerID
        /// <summary>
        /// CustomerActive provides the field's database binding and a selector limited to active
        /// customers, showing the customer's account name as the description.
        /// </summary>
        [AR.CustomerActive(Visibility = PXUIVisibility.SelectorVisible, DescriptionField = typeof(AR.Customer.acctName), Filterable = true)]
        public virtual int? CustomerID
        {
            get;
            set;
        }
        public abstract class customerID : PX.Data.BQL.BqlInt.Field<customerID>
        {
        }
        #endregion

        #region CustomerFileDescription
        [PXDBString(100, IsUnicode = true)]
        [PXUIField(DisplayName = "Customer File Description")]
        public virtual String CustomerFileDescription
        {
            get;
            set;
        }
        public abstract class customerFileDescription : PX.Data.BQL.BqlString.Field<customerFileDescription>
        {
        }
        #endregion

        #region Ignore
        /// <summary>
        /// Defaults to false and is the one flag here the user can always edit.
        /// </summary>
        [PXDBBool()]
        [PXDefault(false)]
        [PXUIField(DisplayName = "Ignore", Enabled = true)]
        public virtual Boolean? Ignore
        {
            get;
            set;
        }
        public abstract class ignore : PX.Data.BQL.BqlBool.Field<ignore>
        {
        }
        #endregion
        #region CreatePaymentApp
        /// <summary>
        /// The default evaluates Matched: true gives true, anything else gives false.
        /// Default&lt;matched&gt; re-runs that default whenever Matched changes, so a row flipped
        /// from unmatched to matched gets CreatePaymentApp = true, which then disables
        /// CreatePayment and CreatePrePayment. PersistingCheck.Nothing lets the row save even if
        /// the value is null.
        /// </summary>
        [PXDBBool()]
        [PXDefault(typeof(Switch<Case<Where<matched, Equal<True>>,True>,False>),PersistingCheck = PXPersistingCheck.Nothing)]
        [PXFormula(typeof(Default<matched>))]
        [PXUIField(DisplayName = "Create Pymt App", Enabled = false)]
        public virtual Boolean? CreatePaymentApp
        {
            get;
            set;
        }
        public abstract class createPaymentApp : PX.Data.BQL.BqlBool.Field<createPaymentApp>
        {
        }
        #endregion
        #region CreatePayment
        /// <summary>
        /// Editable only while CreatePaymentApp is false. Together with CreatePrePayment, it
        /// decides whether the row's CuryInvoiceAmount counts toward the parent's
        /// curyPaymentCreateAmount.
        /// </summary>
        [PXDBBool()]
        [PXDefault(false)]
        [PXUIField(DisplayName = "Create Payment")]
        [PXUIEnabled(typeof(Where<Current<createPaymentApp>, Equal<False>>))]
        public virtual Boolean? CreatePayment
        {
            get;
            set;
        }
        public abstract class createPayment : PX.Data.BQL.BqlBool.Field<createPayment>
        {
        }
        #endregion
        #region CreatePrePayment
        /// <summary>
        /// Same editability rule as CreatePayment, and it takes part in the same roll-up condition.
        /// </summary>
        [PXDBBool()]
        [PXDefault(false)]
        [PXUIField(DisplayName = "Create Prepayment")]
        [PXUIEnabled(typeof(Where<Current<createPaymentApp>, Equal<False>>))]
        public virtual Boolean? CreatePrePayment
        {
            get;
            set;
        }
        public abstract class createPrePayment : PX.Data.BQL.BqlBool.Field<createPrePayment>
        {
        }
        #endregion

        #region CheckLink

        /// <summary>
        /// Fixed five-character value, read-only on screen.
        /// </summary>
        [PXDBString(5, IsFixed = true)]
        [PXUIField(DisplayName = "Check Link", Enabled = false)]
        public virtual String CheckLink
        { get; set; }
        public abstract class checkLink : PX.Data.BQL.BqlString.Field<checkLink>
        { }

        #endregion

        #region CheckNbr

        [PXDBString(15, IsUnicode = true)]
        [PXUIField(DisplayName = "Check Nbr")]
        public virtual String CheckNbr
        { get; set; }
        public abstract class checkNbr : PX.Data.BQL.BqlString.Field<checkNbr>
        { }

        #endregion

        #region InvoiceDate

        [PXDBDate()]
        [PXUIField(DisplayName = "Invoice Date")]
        public virtual DateTime? InvoiceDate
        {
            get;
            set;
        }
        public abstract class invoiceDate : PX.Data.BQL.BqlDateTime.Field<invoiceDate>
        {
        }
        #endregion

        #region InvoiceNbr
        [PXDBString(15, IsUnicode = true)]
        [PXUIField(DisplayName = "Invoice Nbr")]
        public virtual String InvoiceNbr
        {
            get;
            set;
        }
        public abstract class invoiceNbr : PX.Data.BQL.BqlString.Field<invoiceNbr>
        {
        }
        #endregion

        #region OrigInvoiceNbr
        [PXDBString(15, IsUnicode = true)]
        [PXUIField(DisplayName = "Original Invoice Nbr", Enabled = false, Visible = false)]
        public virtual String OrigInvoiceNbr
        {
            get;
            set;
        }
        public abstract class origInvoiceNbr : PX.Data.BQL.BqlString.Field<origInvoiceNbr>
        {
        }
        #endregion

        #region CheckLinkAppNbr

        /// <summary>
        /// Fixed eight-character value shown as "App No".
        /// </summary>
        [PXDBString(8, IsFixed = true)]
        [PXUIField(DisplayName = "App No")]
        public virtual String CheckLinkAppNbr
        { get; set; }
        public abstract class checkLinkAppNbr : PX.Data.BQL.BqlString.Field<checkLinkAppNbr>
        { }

        #endregion

        #region CheckAmount
        /// <summary>
        /// Base-currency twin of CuryCheckAmount. It is filled by the conversion rather than typed
        /// in, so it is disabled on screen.
        /// </summary>
        [PXDBBaseCury()]
        [PXDefault(TypeCode.Decimal, "0.0")]
        [PXUIField(DisplayName = "Check Amount", Enabled = false)]
        public virtual Decimal? CheckAmount
        {
            get;
            set;
        }
        public abstract class checkAmount : PX.Data.BQL.BqlDecimal.Field<checkAmount>
        {
        }
        #endregion
        #region CuryCheckAmount
        /// <summary>
        /// The value the user enters. PXDBCurrency converts it through curyInfoID into CheckAmount;
        /// for instance, currency info that multiplies by 1.5 turns 100.00 here into 150.00 there.
        /// </summary>
        [PXDBCurrency(typeof(curyInfoID), typeof(checkAmount))]
        [PXUIField(DisplayName = "Check Amount")]
        [PXDefault(TypeCode.Decimal, "0.0")]
        public virtual Decimal? CuryCheckAmount
        {
            get;
            set;
        }
        public abstract class curyCheckAmount : PX.Data.BQL.BqlDecimal.Field<curyCheckAmount>
        {
        }
        #endregion
        #region InvoiceAmount
        /// <summary>
        /// Base-currency twin of CuryInvoiceAmount, filled by the currency conversion.
        /// </summary>
        [PXDBBaseCury()]
        [PXDefault(TypeCode.Decimal, "0.0")]
        [PXUIField(DisplayName = "Invoice Amount", Enabled = false)]
        public virtual Decimal? InvoiceAmount
        {
            get;
            set;
        }
        public abstract class invoiceAmount : PX.Data.BQL.BqlDecimal.Field<invoiceAmount>
        {
        }
        #endregion
        #region CuryInvoiceAmount
        /// <summary>
        /// Two parent roll-ups. Every row adds its amount to curyTotal, but only rows with
        /// CreatePayment or CreatePrePayment set add it to curyPaymentCreateAmount; other rows add
        /// decimal0. For example, rows of 100 (CreatePayment), 50 (no flag) and 30
        /// (CreatePrePayment) give curyTotal 180 and curyPaymentCreateAmount 130. The formula reads
        /// both flags, so toggling either one moves the row's amount in or out of the second total.
        /// </summary>
        [PXDBCurrency(typeof(curyInfoID), typeof(invoiceAmount))]
        [PXUIField(DisplayName = "Invoice Amount")]
        [PXDefault(TypeCode.Decimal, "0.0")]
        [PXUnboundFormula(typeof(Switch<Case<Where<createPrePayment, Equal<True>,
                                                Or<createPayment, Equal<True>>>, 
                                                QUAVEROPaymentLine.curyInvoiceAmount>,
                                                decimal0>), typeof(SumCalc<QUAVEROPayment.curyPaymentCreateAmount>))]
        [PXUnboundFormula(typeof(curyInvoiceAmount), typeof(SumCalc<QUAVEROPayment.curyTotal>))]
        public virtual Decimal? CuryInvoiceAmount
        {
            get;
            set;
        }
        public abstract class curyInvoiceAmount : PX.Data.BQL.BqlDecimal.Field<curyInvoiceAmount>
        {
        }
        #endregion
        #region PaymentProcessed
        /// <summary>
        /// Defaults to false and cannot be edited on screen.
        /// </summary>
        [PXDBBool()]
        [PXDefault(false)]
        [PXUIField(DisplayName = "Payment Processed", Enabled = false)]
        public virtual Boolean? PaymentProcessed
        {
            get;
            set;
        }
        public abstract class paymentProcessed : PX.Data.BQL.BqlBool.Field<paymentProcessed>
        {
        }
        #endregion
        #region PaymentAmount
        /// <summary>
        /// Base-currency twin of CuryPaymentAmount.
        /// </summary>
        [PXDBBaseCury()]
        [PXDefault(TypeCode.Decimal, "0.0")]
        [PXUIField(DisplayName = "Payment Amount", Enabled = false)]
        public virtual Decimal? PaymentAmount
        {
            get;
            set;
        }
        public abstract class paymentAmount : PX.Data.BQL.BqlDecimal.Field<paymentAmount>
        {
        }
        #endregion

        #region CuryPaymentAmount
        /// <summary>
        /// Shown as "Other Pymnt Amount". It is the subtrahend in the CuryUnappliedAmount formula,
        /// so editing it recomputes the unapplied amount.
        /// </summary>
        [PXDBCurrency(typeof(curyInfoID), typeof(paymentAmount))]
        [PXUIField(DisplayName = "Other Pymnt Amount" )]
        [PXDefault(TypeCode.Decimal, "0.0")]
        public virtual Decimal? CuryPaymentAmount
        {
            get;
            set;
        }
        public abstract class curyPaymentAmount : PX.Data.BQL.BqlDecimal.Field<curyPaymentAmount>
        {
        }
        #endregion
        #region UnappliedAmount
        [PXDBBaseCury()]
        [PXDefault(TypeCode.Decimal, "0.0")]
        [PXUIField(DisplayName = "Unapplied Amount", Enabled = false)]
        public virtual Decimal? UnappliedAmount
        {
            get;
            set;
        }
        public abstract class unappliedAmount : PX.Data.BQL.BqlDecimal.Field<unappliedAmount>
        {
        }
        #endregion
        #region CuryUnappliedAmount
        /// <summary>
        /// Recomputed as CuryInvoiceAmount minus CuryPaymentAmount whenever either changes: 100
        /// minus 40 gives 60. Nothing clamps the result, so 30 minus 50 stores -20. The base twin
        /// UnappliedAmount follows through curyInfoID.
        /// </summary>
        [PXDBCurrency(typeof(curyInfoID), typeof(unappliedAmount))]
        [PXFormula(typeof(Sub<curyInvoiceAmount, curyPaymentAmount>))]
        [PXUIField(DisplayName = "Unapplied Amount")]
        [PXDefault(TypeCode.Decimal, "0.0")]
        public virtual Decimal? CuryUnappliedAmount
        {
            get;
            set;
        }
        public abstract class curyunappliedAmount : PX.Data.BQL.BqlDecimal.Field<curyunappliedAmount>
        {
        }
        #endregion
        #region AppliedAmount
        /// <summary>
        /// Base-currency twin of CuryAppliedAmount.
        /// </summary>
        [PXDBBaseCury()]
        [PXDefault(TypeCode.Decimal, "0.0")]
        [PXUIField(DisplayName = "Applied Amount", Enabled = false)]
        public virtual Decimal? AppliedAmount
        {
            get;
            set;
        }
        public abstract class appliedAmount : PX.Data.BQL.BqlDecimal.Field<appliedAmount>
        {
        }
        #endregion
        #region CuryAppliedAmount
        /// <summary>
        /// Adds the full amount of every row, with no flag condition, to both curyAppliedAmount and
        /// curyAppPaymentCreateAmount on the parent. Rows of 20 and 35 therefore leave 55 in each.
        /// </summary>
        [PXDBCurrency(typeof(curyInfoID), typeof(appliedAmount))]
        [PXUIField(DisplayName = "Applied Amount")]
        [PXUnboundFormula(typeof(curyAppliedAmount), typeof(SumCalc<QUAVEROPayment.curyAppliedAmount>))]
        [PXUnboundFormula(typeof(curyAppliedAmount), typeof(SumCalc<QUAVEROPayment.curyAppPaymentCreateAmount>))]
        [PXDefault(TypeCode.Decimal, "0.0")]
        public virtual Decimal? CuryAppliedAmount
        {
            get;
            set;
        }
        public abstract class curyAppliedAmount : PX.Data.BQL.BqlDecimal.Field<curyAppliedAmount>
        {
        }
        #endregion

        #region Selected
        /// <summary>
        /// Unbound (PXBool), so the value exists only in the cache and is null again for any row
        /// freshly read from the database.
        /// </summary>
        [PXBool()]
        [PXUIField(DisplayName = "Selected")]
        public virtual Boolean? Selected
        {
            get;
            set;
        }
        public abstract class selected : PX.Data.BQL.BqlBool.Field<selected>
        {
        }
        #endregion
        #region Matched
        /// <summary>
        /// Defaults to false and cannot be edited on screen. Its value drives the CreatePaymentApp
        /// default and decides whether PaymentRefNbr can be edited.
        /// </summary>
        [PXDBBool()]
        [PXDefault(false)]
        [PXUIField(DisplayName = "Matched", Enabled = false)]
        public virtual Boolean? Matched
        {
            get;
            set;
        }
        public abstract class matched : PX.Data.BQL.BqlBool.Field<matched>
        {
        }
        #endregion

        #region CreatedByID
        /// <summary>
        /// This field and the audit fields after it are stamped by the framework when a row is
        /// inserted or updated; they are not set by hand.
        /// </summary>
        [PXDBCreatedByID()]
        public virtual Guid? CreatedByID
        {
            get;
            set;
        }
        public abstract class createdByID : PX.Data.BQL.BqlGuid.Field<createdByID>
        {
        }
        #endregion
        #region CreatedByScreenID
        [PXDBCreatedByScreenID()]
        public virtual String CreatedByScreenID
        {
            get;
            set;
        }
        public abstract class createdByScreenID : PX.Data.BQL.BqlString.Field<createdByScreenID>
        {
        }
        #endregion
        #region CreatedDateTime
        [PXDBCreatedDateTime()]
        public virtual DateTime? CreatedDateTime
        {
            get;
            set;
        }
        public abstract class createdDateTime : PX.Data.BQL.BqlDateTime.Field<createdDateTime>
        {
        }
        #endregion
        #region LastModifiedByID
        [PXDBLastModifiedByID()]
        public virtual Guid? LastModifiedByID
        {
            get;
            set;
        }
        public abstract class lastModifiedByID : PX.Data.BQL.BqlGuid.Field<lastModifiedByID>
        {
        }
        #endregion
        #region LastModifiedByScreenID
        [PXDBLastModifiedByScreenID()]
        public virtual String LastModifiedByScreenID
        {
            get;
            set;
        }
        public abstract class lastModifiedByScreenID : PX.Data.BQL.BqlString.Field<lastModifiedByScreenID>
        {
        }
        #endregion
        #region LastModifiedDateTime
        [PXDBLastModifiedDateTime()]
        public virtual DateTime? LastModifiedDateTime
        {
            get;
            set;
        }
        public abstract class lastModifiedDateTime : PX.Data.BQL.BqlDateTime.Field<lastModifiedDateTime>
        {
        }
        #endregion

        #region Tstamp
        /// <summary>
        /// Row version used for optimistic concurrency: saving a row that another session changed
        /// after it was read fails instead of overwriting that change.
        /// </summary>
        [PXDBTimestamp()]
        [PXUIField(DisplayName = "Tstamp")]
        public virtual Byte[] Tstamp
        {
            get;
            set;
        }
        public abstract class tstamp : PX.Data.BQL.BqlByteArray.Field<tstamp>
        {
        }
        #endregion
        #region NoteID
        /// <summary>
        /// Links the row to the framework's notes and attachments.
        /// </summary>
        [PXNote()]
        public virtual Guid? NoteID
        {
            get;
            set;
        }
        public abstract class noteID : PX.Data.BQL.BqlGuid.Field<noteID>
        {
        }
        #endregion

        /* Cache Primary Key */
        public class PK : PrimaryKeyOf<QUAVEROPaymentLine>.By<refNbr, lineNbr>
        {
            /// <summary>
            /// Looks up a row by its full key of RefNbr and LineNbr through the graph's cache and
            /// database, and returns null when no such row exists.
            /// </summary>
            public static QUAVEROPaymentLine Find(PXGraph graph, string refNbr, int? lineNbr) => FindBy(graph, refNbr, lineNbr);
        }
    }
}
