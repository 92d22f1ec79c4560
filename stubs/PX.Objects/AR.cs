// Stand-in for the host framework: the receivables (AR) data classes, constants and screens that
// the customization uses. Written from the callers in src/; not the host's own source.
using System;
using PX.Data;

namespace PX.Objects.AR
{
    /// <summary>An AR document. Invoices and payments derive from it and share its table.</summary>
    [Serializable]
    public class ARRegister : PXBqlTable, IBqlTable
    {
        [PXDBString(3, IsKey = true, IsFixed = true)]
        public virtual string DocType { get; set; }
        public abstract class docType : PX.Data.BQL.BqlString.Field<docType> { }

        [PXDBString(15, IsKey = true, IsUnicode = true)]
        public virtual string RefNbr { get; set; }
        public abstract class refNbr : PX.Data.BQL.BqlString.Field<refNbr> { }

        [PXDBInt]
        public virtual int? CustomerID { get; set; }

        [PXDBString(1, IsFixed = true)]
        [PXDefault(ARDocStatus.Hold)]
        public virtual string Status { get; set; }

        [PXDBBool]
        [PXDefault(false)]
        public virtual bool? Released { get; set; }

        [PXDBBool]
        [PXDefault(true)]
        public virtual bool? Hold { get; set; }

        [PXDBDecimal(4)]
        [PXDefault(TypeCode.Decimal, "0.0")]
        public virtual decimal? CuryDocBal { get; set; }

        [PXDBDecimal(4)]
        [PXDefault(TypeCode.Decimal, "0.0")]
        public virtual decimal? CuryOrigDocAmt { get; set; }

        [PXDBDate]
        public virtual DateTime? DocDate { get; set; }

        [PXDBString(255, IsUnicode = true)]
        public virtual string DocDesc { get; set; }

        [PXDBString(5)]
        public virtual string CuryID { get; set; }

        [PXDBInt]
        public virtual int? BranchID { get; set; }

        /// <summary>Unbound selection mark of a processing grid.</summary>
        [PXBool]
        public virtual bool? Selected { get; set; }
    }

    /// <summary>An invoice, debit or credit memo.</summary>
    [Serializable]
    public class ARInvoice : ARRegister
    {
        public new abstract class docType : PX.Data.BQL.BqlString.Field<docType> { }
        public new abstract class refNbr : PX.Data.BQL.BqlString.Field<refNbr> { }
        public abstract class released : PX.Data.BQL.BqlBool.Field<released> { }
        public abstract class status : PX.Data.BQL.BqlString.Field<status> { }
        public abstract class curyDocBal : PX.Data.BQL.BqlDecimal.Field<curyDocBal> { }
        public abstract class customerID : PX.Data.BQL.BqlInt.Field<customerID> { }
        public abstract class curyOrigDocAmt : PX.Data.BQL.BqlDecimal.Field<curyOrigDocAmt> { }
        public abstract class selected : PX.Data.BQL.BqlBool.Field<selected> { }

        [PXDBDate]
        public virtual DateTime? DueDate { get; set; }
    }

    /// <summary>A payment or prepayment; its reference number comes from the AR setup's payment numbering.</summary>
    [Serializable]
    public class ARPayment : ARRegister
    {
        public new abstract class docType : PX.Data.BQL.BqlString.Field<docType> { }

        [PXDBString(15, IsKey = true, IsUnicode = true)]
        [PX.Objects.CS.AutoNumber(typeof(Search<ARSetup.paymentNumberingID>), typeof(AccessInfo.businessDate))]
        public override string RefNbr { get; set; }
        public new abstract class refNbr : PX.Data.BQL.BqlString.Field<refNbr> { }

        public abstract class customerID : PX.Data.BQL.BqlInt.Field<customerID> { }
        public abstract class status : PX.Data.BQL.BqlString.Field<status> { }
        public abstract class curyOrigDocAmt : PX.Data.BQL.BqlDecimal.Field<curyOrigDocAmt> { }
        public abstract class hold : PX.Data.BQL.BqlBool.Field<hold> { }

        [PXDBString(40, IsUnicode = true)]
        public virtual string ExtRefNbr { get; set; }

        [PXDBString(10, IsUnicode = true)]
        public virtual string PaymentMethodID { get; set; }

        public abstract class adjFinPeriodID : PX.Data.BQL.BqlString.Field<adjFinPeriodID> { }
    }

    /// <summary>An application of a payment (adjusting document) to an invoice (adjusted document).</summary>
    [Serializable]
    public class ARAdjust : PXBqlTable, IBqlTable
    {
        [PXDBString(3, IsKey = true, IsFixed = true)]
        [PXDBDefault(typeof(ARPayment.docType))]
        public virtual string AdjgDocType { get; set; }
        public abstract class adjgDocType : PX.Data.BQL.BqlString.Field<adjgDocType> { }

        [PXDBString(15, IsKey = true, IsUnicode = true)]
        [PXDBDefault(typeof(ARPayment.refNbr))]
        [PXParent(typeof(Select<ARPayment, Where<ARPayment.docType, Equal<Current<ARAdjust.adjgDocType>>, And<ARPayment.refNbr, Equal<Current<ARAdjust.adjgRefNbr>>>>>))]
        public virtual string AdjgRefNbr { get; set; }
        public abstract class adjgRefNbr : PX.Data.BQL.BqlString.Field<adjgRefNbr> { }

        [PXDBString(3, IsKey = true, IsFixed = true)]
        public virtual string AdjdDocType { get; set; }

        [PXDBString(15, IsKey = true, IsUnicode = true)]
        public virtual string AdjdRefNbr { get; set; }
        public abstract class adjdRefNbr : PX.Data.BQL.BqlString.Field<adjdRefNbr> { }

        [PXDBDecimal(4)]
        [PXDefault(TypeCode.Decimal, "0.0")]
        public virtual decimal? CuryAdjgAmt { get; set; }

        [PXDBDecimal(4)]
        [PXDefault(TypeCode.Decimal, "0.0")]
        public virtual decimal? CuryAdjgWOAmt { get; set; }

        [PXDBString(10)]
        public virtual string WriteOffReasonCode { get; set; }

        [PXDBBool]
        [PXDefault(false)]
        public virtual bool? Released { get; set; }
        public abstract class released : PX.Data.BQL.BqlBool.Field<released> { }
    }

    /// <summary>The receivables preferences (a single row).</summary>
    [Serializable]
    public class ARSetup : PXBqlTable, IBqlTable
    {
        [PXDBString(10)]
        public virtual string InvoiceNumberingID { get; set; }

        [PXDBString(10)]
        public virtual string CreditAdjNumberingID { get; set; }

        [PXDBString(10)]
        public virtual string PaymentNumberingID { get; set; }
        public abstract class paymentNumberingID : PX.Data.BQL.BqlString.Field<paymentNumberingID> { }
    }

    /// <summary>A customer account.</summary>
    [Serializable]
    public class Customer : PXBqlTable, IBqlTable
    {
        [PXDBIdentity]
        public virtual int? BAccountID { get; set; }
        public abstract class bAccountID : PX.Data.BQL.BqlInt.Field<bAccountID> { }

        [PXDBString(30, IsKey = true, IsUnicode = true)]
        public virtual string AcctCD { get; set; }
        public abstract class acctCD : PX.Data.BQL.BqlString.Field<acctCD> { }

        [PXDBString(255, IsUnicode = true)]
        public virtual string AcctName { get; set; }
        public abstract class acctName : PX.Data.BQL.BqlString.Field<acctName> { }

        [PXDBBool]
        [PXDefault(false)]
        public virtual bool? SmallBalanceAllow { get; set; }

        [PXDBDecimal(4)]
        public virtual decimal? SmallBalanceLimit { get; set; }
    }

    /// <summary>A payment method set up for one customer.</summary>
    [Serializable]
    public class CustomerPaymentMethod : PXBqlTable, IBqlTable
    {
        [PXDBIdentity(IsKey = true)]
        public virtual int? PMInstanceID { get; set; }
        public abstract class pMInstanceID : PX.Data.BQL.BqlInt.Field<pMInstanceID> { }

        [PXDBInt]
        public virtual int? BAccountID { get; set; }
        public abstract class bAccountID : PX.Data.BQL.BqlInt.Field<bAccountID> { }

        [PXDBString(10, IsUnicode = true)]
        public virtual string PaymentMethodID { get; set; }
        public abstract class paymentMethodID : PX.Data.BQL.BqlString.Field<paymentMethodID> { }
    }

    /// <summary>Document status codes.</summary>
    public class ARDocStatus
    {
        /// <summary>
        /// These codes match Acumatica's ARDocStatus, but the real class has more statuses, such as
        /// scheduled and pending print, which have no constant here.
        /// </summary>
        public const string Hold = "H", Balanced = "B", Open = "N", Closed = "C", Voided = "V";

        public class hold : PX.Data.BQL.BqlString.Constant<hold> { public hold() : base(Hold) { } }
        public class balanced : PX.Data.BQL.BqlString.Constant<balanced> { public balanced() : base(Balanced) { } }
        public class open : PX.Data.BQL.BqlString.Constant<open> { public open() : base(Open) { } }
        public class closed : PX.Data.BQL.BqlString.Constant<closed> { public closed() : base(Closed) { } }
        public class voided : PX.Data.BQL.BqlString.Constant<voided> { public voided() : base(Voided) { } }
    }

    /// <summary>Document type codes.</summary>
    public class ARDocType
    {
        /// <summary>
        /// Acumatica's ARDocType also defines payment-side types such as payment, prepayment and
        /// refund. This stub has only these three invoice-side codes.
        /// </summary>
        public const string Invoice = "INV", DebitMemo = "DRM", CreditMemo = "CRM";

        public class invoice : PX.Data.BQL.BqlString.Constant<invoice> { public invoice() : base(Invoice) { } }
        public class debitMemo : PX.Data.BQL.BqlString.Constant<debitMemo> { public debitMemo() : base(DebitMemo) { } }
        public class creditMemo : PX.Data.BQL.BqlString.Constant<creditMemo> { public creditMemo() : base(CreditMemo) { } }
    }

    /// <summary>The document types of the invoice screen.</summary>
    public class ARInvoiceType
    {
        public const string Invoice = ARDocType.Invoice;

        public class ListAttribute : PXStringListAttribute
        {
            /// <summary>
            /// Acumatica's ARInvoiceType.List offers more types than these three, so here the Type
            /// column of the matched grid can show only invoice, debit memo and credit memo.
            /// </summary>
            public ListAttribute()
                : base(
                    new[] { ARDocType.Invoice, ARDocType.DebitMemo, ARDocType.CreditMemo },
                    new[] { "Invoice", "Debit Memo", "Credit Memo" })
            {
            }
        }
    }

    /// <summary>The payments screen: a payment and its applications (no release or balance logic).</summary>
    public class ARPaymentEntry : PXGraph<ARPaymentEntry, ARPayment>
    {
        public PXSelect<ARPayment, Where<ARPayment.docType, Equal<Required<ARPayment.docType>>>> Document;

        public PXSelect<ARAdjust, Where<ARAdjust.adjgDocType, Equal<Current<ARPayment.docType>>,
            And<ARAdjust.adjgRefNbr, Equal<Current<ARPayment.refNbr>>>>> Adjustments;

        /// <summary>A payment on hold has status H; taken off hold before release, it is balanced (B).</summary>
        protected virtual void _(Events.FieldUpdated<ARPayment, ARPayment.hold> e) =>
            e.Row.Status = e.Row.Hold == true ? ARDocStatus.Hold : ARDocStatus.Balanced;

        /// <summary>Until release, the balance of a payment is its amount.</summary>
        protected virtual void _(Events.FieldUpdated<ARPayment, ARPayment.curyOrigDocAmt> e)
        {
            if (e.Row.Released != true) e.Row.CuryDocBal = e.Row.CuryOrigDocAmt;
        }
    }

    /// <summary>The invoices screen.</summary>
    public class ARInvoiceEntry : PXGraph<ARInvoiceEntry, ARInvoice>
    {
        public PXSelect<ARInvoice, Where<ARInvoice.docType, Equal<Required<ARInvoice.docType>>>> Document;
    }

    /// <summary>The customer payment methods screen.</summary>
    public class CustomerPaymentMethodMaint : PXGraph<CustomerPaymentMethodMaint, CustomerPaymentMethod>
    {
        public PXSelect<CustomerPaymentMethod> CustomerPaymentMethod;
    }
}
