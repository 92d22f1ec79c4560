/*
 * Supplies a line-status field's dropdown, built from CWLBIDs.QUAVEROStatusPaymentLine, and BQL
 * constants for its two codes, "O" and "C".
 */
using PX.Data;
using PX.Data.BQL;

namespace Alvinix.LB
{
    public abstract class QUAVERO_ListField_Status_Payment_Line : IBqlField
    {
        #region QUAVEROStatus_Payment
        /// <summary>
        /// Codes and labels come from CWLBIDs.QUAVEROStatusPaymentLine and must pair up by
        /// position.
        /// </summary>
        public class ListAtrribute : PXStringListAttribute
        {
            /// <summary>
            /// Each list comes from its own new instance, as a base-constructor call cannot share
            /// one through a local.
            /// </summary>
            public ListAtrribute()
                : base(
                    new CWLBIDs.QUAVEROStatusPaymentLine().ID_LIST,
                    new CWLBIDs.QUAVEROStatusPaymentLine().TX_LIST
                  )
            {
            }
        }
        #endregion
        #region Constant
        public class QUAVEROOpen : BqlType<IBqlString, string>.Constant<QUAVEROOpen>
        {
            public QUAVEROOpen() : base("O") {; }
        }
        /// <summary>
        /// Stores "C", the same code that QUAVEROCompleted uses in the payment-level status list.
        /// </summary>
        public class QUAVEROProcessed : BqlType<IBqlString, string>.Constant<QUAVEROProcessed>
        {
            public QUAVEROProcessed() : base("C") {; }
        }
        #endregion
    }
}
