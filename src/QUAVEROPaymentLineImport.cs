/*
 * Stores one staged remittance line per row, keyed by an identity, with batch, bank account, check
 * and invoice references as strings, two dates and three amounts. Every column is a nullable
 * property paired with its BQL field class, and attributes alone give lengths, labels and
 * defaults; the class holds no logic of its own. A new row carries a temporary key until saved and
 * starts with all three amounts at zero, while the other fields stay null until the import or a
 * user fills them.
 */
using System;
using PX.Data;
using PX.Objects.CM;
using AR = PX.Objects.AR;

namespace Alvinix.LB
{
    /// <summary>
    /// Staged remittance line imported on QUAVEROPaymentLinesEntry; CopyImportLineToPaymentLine
    /// moves each row into a QUAVEROPaymentLine of a new lockbox payment.
    /// </summary>
    [PXCacheName(QUAVEROMessages.QUAVEROCacheName.CWLBPAYMENT_IMPORT)]
    [Serializable]
    public class QUAVEROPaymentLineImport : PXBqlTable, IBqlTable
    {
        #region LineImportID
        /// <summary>
        /// Identity key; staged lines are independent rows with no parent document.
        /// </summary>
        [PXDBIdentity(IsKey = true)]
        [PXUIField(Visibility = PXUIVisibility.Invisible, Enabled = false)]
        public virtual int? LineImportID
        {
            get;
            set;
        }
        /// <summary>
        /// Each lowercase nested class is the BQL handle of the property above it; queries,
        /// selectors and formulas name the column through it, so renaming one means renaming both.
        /// </summary>
        public abstract class lineImportID : PX.Data.BQL.BqlInt.Field<lineImportID>
        {
        }
        #endregion

        #region BatchID
        /// <summary>
        /// Up to 15 Unicode characters, kept as text, so batch codes with leading zeros stay as
        /// given.
        /// </summary>
        [PXDBString(15, IsUnicode = true)]
        [PXUIField(DisplayName = "Batch")]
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
        /// <summary>
        /// Also text of up to 15 characters, so an item code such as "001" is not reduced to 1.
        /// </summary>
        [PXDBString(15, IsUnicode = true)]
        [PXUIField(DisplayName = "Batch Item")]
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
        /// <summary>
        /// Up to 50 characters, text like ABART below, so digits with leading zeros are stored
        /// unchanged.
        /// </summary>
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

        #region PaymentDate
        /// <summary>
        /// Has no default, so a line whose file carries no date keeps null here.
        /// </summary>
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

        #region CustomerID
        /// <summary>
        /// Set during import from CustomerFileDescription by QUAVEROPaymentLinesEntry.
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
        /// <summary>
        /// The customer text exactly as the file carries it, up to 100 characters; it stays on the
        /// row beside CustomerID.
        /// </summary>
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

        #region CheckLink
        /// <summary>
        /// A fixed-length column of 5 characters (IsFixed) that is not Unicode, unlike the text
        /// columns above.
        /// </summary>
        [PXDBString(5, IsFixed = true)]
        [PXUIField(DisplayName = "Check Link")]
        public virtual String CheckLink
        {
            get;
            set;
        }
        public abstract class checkLink : PX.Data.BQL.BqlString.Field<checkLink>
        {
        }
        #endregion

        #region CheckNbr
        /// <summary>
        /// Check number as text of up to 15 characters; nothing in this class makes it unique
        /// across rows.
        /// </summary>
        [PXDBString(15, IsUnicode = true)]
        [PXUIField(DisplayName = "Check Nbr")]
        public virtual String CheckNbr
        {
            get;
            set;
        }
        public abstract class checkNbr : PX.Data.BQL.BqlString.Field<checkNbr>
        {
        }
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
        /// <summary>
        /// Invoice number as text of up to 15 characters, as the file gives it.
        /// </summary>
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

        #region CheckLinkAppNbr
        /// <summary>
        /// Fixed length 8, not Unicode, shown as "App No".
        /// </summary>
        [PXDBString(8, IsFixed = true)]
        [PXUIField(DisplayName = "App No")]
        public virtual String CheckLinkAppNbr
        {
            get;
            set;
        }
        public abstract class checkLinkAppNbr : PX.Data.BQL.BqlString.Field<checkLinkAppNbr>
        {
        }
        #endregion

        #region CheckAmount
        /// <summary>
        /// Plain amounts: they are copied as is into the payment line's currency amounts.
        /// </summary>
        [PXDBBaseCury()]
        [PXDefault(TypeCode.Decimal, "0.0")]
        [PXUIField(DisplayName = "Check Amount")]
        public virtual Decimal? CheckAmount
        {
            get;
            set;
        }
        public abstract class checkAmount : PX.Data.BQL.BqlDecimal.Field<checkAmount>
        {
        }
        #endregion

        #region InvoiceAmount
        /// <summary>
        /// PXDefault turns the text "0.0" into the decimal 0.0, so each amount starts at zero
        /// rather than null on a new row.
        /// </summary>
        [PXDBBaseCury()]
        [PXDefault(TypeCode.Decimal, "0.0")]
        [PXUIField(DisplayName = "Invoice Amount")]
        public virtual Decimal? InvoiceAmount
        {
            get;
            set;
        }
        public abstract class invoiceAmount : PX.Data.BQL.BqlDecimal.Field<invoiceAmount>
        {
        }
        #endregion

        #region AppliedAmount
        /// <summary>
        /// Defaults to zero like the other amounts; nothing in this class ties it to CheckAmount or
        /// InvoiceAmount.
        /// </summary>
        [PXDBBaseCury()]
        [PXDefault(TypeCode.Decimal, "0.0")]
        [PXUIField(DisplayName = "Applied Amount")]
        public virtual Decimal? AppliedAmount
        {
            get;
            set;
        }
        public abstract class appliedAmount : PX.Data.BQL.BqlDecimal.Field<appliedAmount>
        {
        }
        #endregion
    }
}
