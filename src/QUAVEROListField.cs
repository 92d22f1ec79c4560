/*
 * Declares fixed string code lists for lockbox payments and their status, line status, match type,
 * schema data type and import mapping targets. Each outer abstract class serves as a BQL field
 * base. It nests a PXStringListAttribute that fills codes and labels from the matching CWLBIDs
 * list, plus string constants so BQL queries can compare a field against a single code. A DAC
 * field class inherits one of these bases, as QUAVEROPayment.status does, to reach the constants
 * under its own name.
 */
using PX.Data;
using PX.Data.BQL;
using PX.Objects.CS;
using PX.Objects.TX;

namespace Alvinix.LB
{
	/// <summary>
	/// Hard-codes two codes whose labels pair by position: PMT shows as Payment and PPM as
	/// Prepayment. Any added code needs a label at the same index in the second array.
	/// </summary>
	public class QUAVEROPaymentListAttribute : PXStringListAttribute
	{
		
		public QUAVEROPaymentListAttribute() : base
		(
			new string[]
			{
				"PMT",
				"PPM"
			},
			new string[]
			{
				"Payment",
				"Prepayment"
			}
		)
		{ }
	}

	public abstract class QUAVEROListField_Status_Payment : IBqlField, IBqlOperand
	{
		public class QUAVEROListAttribute : PXStringListAttribute
		{
			/// <summary>
			/// Creates two CWLBIDs.QUAVEROStatusPayment instances, reading codes from one and
			/// labels from the other, so both lists must come out in the same order on every
			/// construction.
			/// </summary>
			public QUAVEROListAttribute() : base(new CWLBIDs.QUAVEROStatusPayment().ID_LIST, new CWLBIDs.QUAVEROStatusPayment().TX_LIST)
			{
			}
		}

		public class QUAVEROOpen : BqlType<IBqlString, string>.Constant<QUAVEROOpen>
		{
			public QUAVEROOpen() : base("O")
			{
			}
		}

		public class QUAVEROCompleted : BqlType<IBqlString, string>.Constant<QUAVEROCompleted>
		{
			public QUAVEROCompleted() : base("C")
			{
			}
		}

	}

	public abstract class QUAVEROListField_Status_Payment_Line : IBqlField, IBqlOperand
	{
		public class QUAVEROListAttribute : PXStringListAttribute
		{
			public QUAVEROListAttribute() : base(new CWLBIDs.QUAVEROStatusPaymentLine().ID_LIST, new CWLBIDs.QUAVEROStatusPaymentLine().TX_LIST)
			{
			}
		}

		/// <summary>
		/// Shares its name with QUAVEROListField_Status_Payment.QUAVEROOpen, so refer to it through
		/// its outer class to pick the intended one.
		/// </summary>
		public class QUAVEROOpen : BqlType<IBqlString, string>.Constant<QUAVEROOpen>
		{
			public QUAVEROOpen() : base("O")
			{
			}
		}

		/// <summary>
		/// Holds "C", the same letter QUAVEROCompleted uses for the payment header, so a completed
		/// payment and a processed line share one stored code.
		/// </summary>
		public class QUAVEROProcessed : BqlType<IBqlString, string>.Constant<QUAVEROProcessed>
		{
			public QUAVEROProcessed() : base("C")
			{
			}
		}

	}

	public abstract class QUAVEROListField_MatchType : IBqlField, IBqlOperand
	{
		public class QUAVEROListAttribute : PXStringListAttribute
		{
			public QUAVEROListAttribute() : base(new CWLBIDs.QUAVEROMatchType().ID_LIST, new CWLBIDs.QUAVEROMatchType().TX_LIST)
			{
			}
		}

		public class QUAVEROAuto : BqlType<IBqlString, string>.Constant<QUAVEROAuto>
		{
			public QUAVEROAuto() : base("A")
			{
			}
		}

		public class QUAVEROManual : BqlType<IBqlString, string>.Constant<QUAVEROManual>
		{
			public QUAVEROManual() : base("M")
			{
			}
		}

		/// <summary>
		/// Stores "X" rather than "N" for lines with no match, so queries must use this constant or
		/// the literal "X".
		/// </summary>
		public class QUAVERONot_matched : BqlType<IBqlString, string>.Constant<QUAVERONot_matched>
		{
			public QUAVERONot_matched() : base("X")
			{
			}
		}

	}

	public abstract class QUAVEROSchemaField_DataType : IBqlField, IBqlOperand
	{
		public class QUAVEROListAttribute : PXStringListAttribute
		{
			public QUAVEROListAttribute() : base(new CWLBIDs.QUAVERODataType().ID_LIST, new CWLBIDs.QUAVERODataType().TX_LIST)
			{
			}
		}

		/// <summary>
		/// The three codes S, D and N are one character each; a data type stored with any other
		/// value matches none of these constants.
		/// </summary>
		public class QUAVEROString : BqlType<IBqlString, string>.Constant<QUAVEROString>
		{
			public QUAVEROString() : base("S")
			{
			}
		}
		
		public class QUAVERODate : BqlType<IBqlString, string>.Constant<QUAVERODate>
		{
			public QUAVERODate() : base("D")
			{
			}
		}

		public class QUAVERONumber : BqlType<IBqlString, string>.Constant<QUAVERONumber>
		{
			public QUAVERONumber() : base("N")
			{
			}
		}

	}

	/// <summary>
	/// Import mapping targets named by string. Some values differ from the class names:
	/// QUAVEROCheckAmount maps to "CuryCheckAmount", QUAVEROInvoiceAmt to "CuryInvoiceAmount" and
	/// QUAVEROCustomerDesc to "CustomerFileDescription". Comparisons must use the value, not the class
	/// name.
	/// </summary>
	public abstract class QUAVEROSchemaFields_Mapping : IBqlField, IBqlOperand
	{
		public class QUAVEROListAttribute : PXStringListAttribute
		{
			public QUAVEROListAttribute() : base(new CWLBIDs.QUAVEROField().ID_LIST, new CWLBIDs.QUAVEROField().TX_LIST)
			{
			}
		}

		public class QUAVEROBatchID : BqlString.Constant<QUAVEROBatchID>
		{
			public QUAVEROBatchID() : base("BatchID") { }
		}

		public class QUAVEROBatchItemID : BqlString.Constant<QUAVEROBatchItemID>
		{
			public QUAVEROBatchItemID() : base("BatchItemID") { }
		}

		public class QUAVEROPaymentDate : BqlString.Constant<QUAVEROPaymentDate>
		{
			public QUAVEROPaymentDate() : base("PaymentDate") { }
		}
		/// <summary>
		/// Named with a CWLB prefix where its neighbours use QUAVERO, and stores "ABART"; use the
		/// name as it stands when referring to it.
		/// </summary>
		public class CWLBABART : BqlString.Constant<CWLBABART>
		{
			public CWLBABART() : base("ABART") { }
		}
		
		public class QUAVEROCheckNbr : BqlString.Constant<QUAVEROCheckNbr>
		{
			public QUAVEROCheckNbr() : base("CheckNbr") { }
		}

		public class QUAVEROCheckAmount : BqlString.Constant<QUAVEROCheckAmount>
		{
			public QUAVEROCheckAmount() : base("CuryCheckAmount") { }
		}
		
		public class QUAVEROCustomerID : BqlString.Constant<QUAVEROCustomerID>
		{
			public QUAVEROCustomerID() : base("CustomerID") { }
		}

		public class QUAVEROAcctNbr : BqlString.Constant<QUAVEROAcctNbr>
		{
			public QUAVEROAcctNbr() : base("AcctNbr") { }
		}

		public class QUAVEROCustomerDesc : BqlString.Constant<QUAVEROCustomerDesc>
		{
			public QUAVEROCustomerDesc() : base("CustomerFileDescription") { }
		}
		public class QUAVEROInvoiceNbr : BqlString.Constant<QUAVEROInvoiceNbr>
		{
			public QUAVEROInvoiceNbr() : base("InvoiceNbr") { }
		}

		public class QUAVEROInvoiceAmt : BqlString.Constant<QUAVEROInvoiceAmt>
		{
			public QUAVEROInvoiceAmt() : base("CuryInvoiceAmount") { }
		}
	}
}
