using PX.Data;
using PX.Data.BQL;

namespace Alvinix.LB
{
    public abstract class QUAVERO_ListField_Status_Payment : IBqlField
    {
        #region QUAVEROStatus_Payment
        /// <summary>
        /// Codes and labels both come from CWLBIDs.QUAVEROStatusPayment, so the two lists must
        /// stay the same length and order.
        /// </summary>
        public class ListAtrribute : PXStringListAttribute
        {
            public ListAtrribute()
                : base(
                    new CWLBIDs.QUAVEROStatusPayment().ID_LIST,
                    new CWLBIDs.QUAVEROStatusPayment().TX_LIST
                  )
            {
            }
        }
        #endregion
        #region Constant
        /// <summary>
        /// BQL constants for use in queries; their values must match codes in the ID list above.
        /// </summary>
        public class QUAVEROOpen : BqlType<IBqlString, string>.Constant<QUAVEROOpen>
        {
            public QUAVEROOpen() : base("O") {; }
        }
        public class QUAVEROCompleted : BqlType<IBqlString, string>.Constant<QUAVEROCompleted>
        {
            public QUAVEROCompleted() : base("C") {; }
        }
        #endregion
    }
}
