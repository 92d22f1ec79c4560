/*
 * Defines a hidden record whose fields are not stored in the database, for picking an
 * accounts-receivable document. It holds a type, which defaults to invoice, and a reference number
 * whose lookup depends on that type.
 */
using PX.Data;

namespace Alvinix.LB
{
    [PXHidden]
    public class CWLBARInvoicePay : IBqlTable
    {
        #region docType
        [PXString(3)]
        [PXDefault(PX.Objects.AR.ARInvoiceType.Invoice)]
        [PXUIField(DisplayName = "Type")]
        [PX.Objects.AR.ARInvoiceType.List]
        public virtual string DocType { get; set; }
        public abstract class docType : PX.Data.BQL.BqlString.Field<docType> { }
        #endregion
        #region refNbr
        [PXString(15)]
        [PXUIField(DisplayName = "Reference Nbr.")]
        [PXSelector(typeof(
            Search<PX.Objects.AR.ARInvoice.refNbr,
            Where<PX.Objects.AR.ARInvoice.docType,
            Equal<Current<CWLBARInvoicePay.docType>>,
            And<PX.Objects.AR.ARInvoice.released, Equal<True>,
            And<PX.Objects.AR.ARInvoice.status, NotEqual<PX.Objects.AR.ARDocStatus.closed>>>>>))]
        public virtual string RefNbr { get; set; }
        public abstract class refNbr : PX.Data.BQL.BqlString.Field<refNbr> { }
        #endregion
    }
}
