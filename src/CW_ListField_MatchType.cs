/*
 * Gives a match-type field its dropdown of codes and labels, and three BQL string constants for
 * comparing that field in queries. The dropdown and the constants are declared apart, so a code
 * added in CWLBIDs needs its own constant here before queries can test it.
 */
using PX.Data;
using PX.Data.BQL;

namespace Alvinix.LB
{
    public abstract class CW_ListField_MatchType : IBqlField
    {
        #region QUAVEROStatus_Payment
        /// <summary>
        /// Codes and labels come from CWLBIDs.QUAVEROMatchType and must pair up by position.
        /// </summary>
        public class ListAtrribute : PXStringListAttribute
        {
            /// <summary>
            /// A new CWLBIDs.QUAVEROMatchType is built for each list, since a base-constructor call
            /// cannot first store one in a local.
            /// </summary>
            public ListAtrribute()
                : base(
                    new CWLBIDs.QUAVEROMatchType().ID_LIST,
                    new CWLBIDs.QUAVEROMatchType().TX_LIST
                  )
            {
            }
        }
        #endregion
        #region Constant
        /// <summary>
        /// Lets BQL compare the field with a fixed code, e.g. Equal&lt;QUAVEROAuto&gt; matches a
        /// stored "A".
        /// </summary>
        public class QUAVEROAuto : BqlType<IBqlString, string>.Constant<QUAVEROAuto>
        {
            public QUAVEROAuto() : base("A") {; }
        }
        public class QUAVEROManual : BqlType<IBqlString, string>.Constant<QUAVEROManual>
        {
            public QUAVEROManual() : base("M") {; }
        }
        public class QUAVERONot_matched : BqlType<IBqlString, string>.Constant<QUAVERONot_matched>
        {
            public QUAVERONot_matched() : base("X") {; }
        }
        #endregion
    }
}
