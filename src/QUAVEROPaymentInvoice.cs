/*
 * Declares the stored row for one AR document matched to a lockbox payment, plus display fields
 * filled in by graph code. The key is the parent payment's RefNbr together with a database
 * identity, and PXParent makes the row a child of that QUAVEROPayment. Fields with PXDB attributes
 * are saved. Fields with PXBool, PXInt, PXString or PXDate have no column and hold a value only
 * while the row stays in the cache. Amounts use PXDBBaseCury, so they are kept at the base
 * currency's decimal precision.
 */
using System;
using PX.Data;
using PX.Objects.CM;
using AR = PX.Objects.AR;

namespace Alvinix.LB
{
    /// <summary>
    /// An AR document matched against a lockbox payment (the "Invoice Matched" grid of
    /// QUAVEROPaymentEntry). Only the document key, amounts and link state are stored; the
    /// customer and document details are unbound and reloaded on every read.
    /// </summary>
    [PXCacheName(QUAVEROMessages.QUAVEROCacheName.CWLBPAYMENT_INVOICE)]
    [Serializable]
    public class QUAVEROPaymentInvoice : PXBqlTable, IBqlTable
    {
        #region RefNbr
        /// <summary>
        /// Defaulted from the parent on insert only. DefaultForUpdate = false keeps an update from
        /// rewriting it. PXParent ties the matched invoice to its QUAVEROPayment.
        /// </summary>
        [PXDBString(15, IsKey = true, IsUnicode = true)]
        [PXUIField(DisplayName = "Lockbox Payment Nbr.", Visible = false, Enabled = false)]
        [PXDBDefault(typeof(QUAVEROPayment.refNbr), DefaultForUpdate = false)]
        [PXParent(typeof(
            Select<QUAVEROPayment,
            Where<QUAVEROPayment.refNbr, Equal<Current<QUAVEROPaymentInvoice.refNbr>>>>)
            )]
        public virtual string RefNbr
        {
            get;
            set;
        }
        /// <summary>
        /// BQL field class for RefNbr. The PXParent select above reads it through Current&lt;&gt;,
        /// which takes the value of the row being handled, so the parent lookup finds the payment
        /// only once RefNbr has been defaulted.
        /// </summary>
        public abstract class refNbr : PX.Data.BQL.BqlString.Field<refNbr>
        {
        }
        #endregion

        #region PaymentInvoiceID
        /// <summary>
        /// Identity key part: rows are inserted blank (Document Lookup inserts before DocType and
        /// ARRefNbr are set), so the identity keeps them apart.
        /// </summary>
        [PXDBIdentity(IsKey = true)]
        [PXUIField(Visibility = PXUIVisibility.Invisible, Enabled = false)]
        public virtual int? PaymentInvoiceID
        {
            get;
            set;
        }
        /// <summary>
        /// Until the row is saved, the framework gives the identity a temporary placeholder, and
        /// the database assigns the final number on insert. Code must not keep the value seen
        /// before saving as a lasting reference to the row.
        /// </summary>
        public abstract class paymentInvoiceID : PX.Data.BQL.BqlInt.Field<paymentInvoiceID>
        {
        }
        #endregion

        #region DocType
        /// <summary>
        /// Not a key and has no default or required check, so it can be null on a newly inserted
        /// row. ARInvoiceType.List supplies the codes and labels the grid offers.
        /// </summary>
        [PXDBString(3, IsFixed = true)]
        [AR.ARInvoiceType.List()]
        [PXUIField(DisplayName = "Type")]
        public virtual String DocType
        {
            get;
            set;
        }
        public abstract class docType : PX.Data.BQL.BqlString.Field<docType>
        {
        }
        #endregion

        #region ARRefNbr
        /// <summary>
        /// Reference number of the matched AR document, sized like ARRegister.RefNbr (15, Unicode).
        /// Together with DocType it names that document, and both can be null until set after
        /// insert.
        /// </summary>
        [PXDBString(15, IsUnicode = true)]
        [PXUIField(DisplayName = "Reference Nbr.")]
        public virtual String ARRefNbr
        {
            get;
            set;
        }
        public abstract class aRRefNbr : PX.Data.BQL.BqlString.Field<aRRefNbr>
        {
        }
        #endregion

        #region DocBal
        /// <summary>
        /// Balance left on the invoice after this batch's pay and write-off amounts.
        /// </summary>
        [PXDBBaseCury()]
        [PXDefault(TypeCode.Decimal, "0.0")]
        [PXUIField(DisplayName = "Balance", Enabled = false)]
        public virtual Decimal? DocBal
        {
            get;
            set;
        }
        /// <summary>
        /// Like the other stored amounts, DocBal is 0 on insert. PXDefault also makes it required
        /// on save, so code that sets an amount to null stops the save.
        /// </summary>
        public abstract class docBal : PX.Data.BQL.BqlDecimal.Field<docBal>
        {
        }
        #endregion

        #region PayAmount
        /// <summary>
        /// Amount applied to the invoice; negative for credit memos.
        /// </summary>
        [PXDBBaseCury()]
        [PXDefault(TypeCode.Decimal, "0.0")]
        [PXUIField(DisplayName = "Pay Amount")]
        public virtual Decimal? PayAmount
        {
            get;
            set;
        }
        /// <summary>
        /// Summing PayAmount over the grid nets credit memos against invoices: an invoice paid
        /// 100.00 and a credit memo at -20.00 give 80.00.
        /// </summary>
        public abstract class payAmount : PX.Data.BQL.BqlDecimal.Field<payAmount>
        {
        }
        #endregion

        #region WOAmt
        /// <summary>
        /// Editable only when SmallBalanceAllow is set; checked against the customer's limit on save.
        /// </summary>
        [PXDBBaseCury()]
        [PXDefault(TypeCode.Decimal, "0.0")]
        [PXUIField(DisplayName = "Write-Off Amount")]
        public virtual Decimal? WOAmt
        {
            get;
            set;
        }
        public abstract class wOAmt : PX.Data.BQL.BqlDecimal.Field<wOAmt>
        {
        }
        #endregion

        #region WriteOffReasonCode
        /// <summary>
        /// No selector, default or required check is declared here, so any value up to 10
        /// characters, or null, passes at this level.
        /// </summary>
        [PXDBString(10)]
        [PXUIField(DisplayName = "Write-Off Reason Code")]
        public virtual String WriteOffReasonCode
        {
            get;
            set;
        }
        public abstract class writeOffReasonCode : PX.Data.BQL.BqlString.Field<writeOffReasonCode>
        {
        }
        #endregion

        #region CuryOrigDocAmt
        /// <summary>
        /// Original amount of the AR document, read-only in the grid. PXDBBaseCury gives it the
        /// base currency's precision even when CuryID names another currency.
        /// </summary>
        [PXDBBaseCury()]
        [PXDefault(TypeCode.Decimal, "0.0")]
        [PXUIField(DisplayName = "Original Amount", Enabled = false)]
        public virtual Decimal? CuryOrigDocAmt
        {
            get;
            set;
        }
        public abstract class curyOrigDocAmt : PX.Data.BQL.BqlDecimal.Field<curyOrigDocAmt>
        {
        }
        #endregion

        #region CheckLink
        /// <summary>
        /// Groups the invoice with the payment lines it was linked to.
        /// </summary>
        [PXDBString(5, IsFixed = true)]
        [PXUIField(DisplayName = "Check Link", Enabled = false)]
        public virtual String CheckLink
        {
            get;
            set;
        }
        public abstract class checkLink : PX.Data.BQL.BqlString.Field<checkLink>
        {
        }
        #endregion

        #region Matched
        /// <summary>
        /// Stored flag that is false on insert and read-only in the UI, so only graph code can set
        /// it. PXDefault also rejects a null value on save.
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

        #region Selected
        /// <summary>
        /// Unbound checkbox with no default, so it starts as null rather than false and checks
        /// should compare it with true. Its value is lost whenever the row is read again from the
        /// database.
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

        #region SmallBalanceAllow
        /// <summary>
        /// Unbound; the following fields are filled from the AR invoice and its customer on every
        /// read by QUAVEROPaymentEntry.SetARInvoiceAndCustomerInfo.
        /// </summary>
        [PXBool()]
        [PXUIField(DisplayName = "Small Balance Allow", Visible = false, Enabled = false)]
        public virtual Boolean? SmallBalanceAllow
        {
            get;
            set;
        }
        public abstract class smallBalanceAllow : PX.Data.BQL.BqlBool.Field<smallBalanceAllow>
        {
        }
        #endregion

        #region BranchID
        /// <summary>
        /// Holds only the integer branch ID. No selector is declared, so the grid shows the number
        /// rather than a branch code.
        /// </summary>
        [PXInt()]
        [PXUIField(DisplayName = "Branch", Enabled = false)]
        public virtual int? BranchID
        {
            get;
            set;
        }
        public abstract class branchID : PX.Data.BQL.BqlInt.Field<branchID>
        {
        }
        #endregion

        #region CustomerID
        /// <summary>
        /// Hidden integer key of the customer. CustomerCD and CustomerName carry what the grid
        /// shows, so all three must come from the same customer.
        /// </summary>
        [PXInt()]
        [PXUIField(DisplayName = "Customer ID", Visible = false, Enabled = false)]
        public virtual int? CustomerID
        {
            get;
            set;
        }
        public abstract class customerID : PX.Data.BQL.BqlInt.Field<customerID>
        {
        }
        #endregion

        #region CustomerCD
        /// <summary>
        /// Sized like Customer.AcctCD (30 characters), and the name field below is sized like
        /// Customer.AcctName (255).
        /// </summary>
        [PXString(30)]
        [PXUIField(DisplayName = "Customer", Enabled = false)]
        public virtual String CustomerCD
        {
            get;
            set;
        }
        public abstract class customerCD : PX.Data.BQL.BqlString.Field<customerCD>
        {
        }
        #endregion

        #region CustomerName
        [PXString(255)]
        [PXUIField(DisplayName = "Customer Name", Enabled = false)]
        public virtual String CustomerName
        {
            get;
            set;
        }
        public abstract class customerName : PX.Data.BQL.BqlString.Field<customerName>
        {
        }
        #endregion

        #region DocDate
        [PXDate()]
        [PXUIField(DisplayName = "Date", Enabled = false)]
        public virtual DateTime? DocDate
        {
            get;
            set;
        }
        public abstract class docDate : PX.Data.BQL.BqlDateTime.Field<docDate>
        {
        }
        #endregion

        #region DueDate
        [PXDate()]
        [PXUIField(DisplayName = "Due Date", Enabled = false)]
        public virtual DateTime? DueDate
        {
            get;
            set;
        }
        public abstract class dueDate : PX.Data.BQL.BqlDateTime.Field<dueDate>
        {
        }
        #endregion

        #region DocDesc
        [PXString(255)]
        [PXUIField(DisplayName = "Description", Enabled = false)]
        public virtual String DocDesc
        {
            get;
            set;
        }
        public abstract class docDesc : PX.Data.BQL.BqlString.Field<docDesc>
        {
        }
        #endregion

        #region CuryID
        [PXString(5)]
        [PXUIField(DisplayName = "Currency", Enabled = false)]
        public virtual String CuryID
        {
            get;
            set;
        }
        public abstract class curyID : PX.Data.BQL.BqlString.Field<curyID>
        {
        }
        #endregion
    }
}
