/*
 * Defines the stored header of a lockbox payment batch, keyed by an auto-numbered RefNbr and
 * opened in QUAVEROPaymentEntry. Every money amount is kept twice: as a base-currency column and
 * as a Cury column bound to it through CuryInfoID, so writing the Cury value also sets the base
 * value using that currency info record's rate. The two check totals are unbound and never stored,
 * and one Cury total is kept as a formula over two others. Status uses the single-character
 * payment status list, and the framework fills the audit, timestamp and note fields.
 */
using PX.Common;
using PX.Data;
using PX.Data.BQL;
using PX.Data.BQL.Fluent;
using PX.Data.ReferentialIntegrity.Attributes;
using PX.Objects.AP;
using PX.Objects.AR;
using PX.Objects.CA;
using PX.Objects.CM;
using PX.Objects.CR;
using PX.Objects.CS;
using PX.Objects.GL;
using System;

namespace Alvinix.LB
{
	[Serializable]
	[PXCacheName(QUAVEROMessages.QUAVEROCacheName.CWLBPAYMENT)]
	[PXPrimaryGraph(typeof(QUAVEROPaymentEntry))]
	public class QUAVEROPayment : PXBqlTable, IBqlTable
	{


		#region Keys

		/// <summary>
		/// Primary key on refNbr alone; Find returns the payment with that number, or null when no
		/// row has it.
		/// </summary>
		public class PK : PrimaryKeyOf<QUAVEROPayment>.By<refNbr>
		{
			public static QUAVEROPayment Find(PXGraph graph, string refNbr) => FindBy(graph, refNbr);
		}

		#endregion

		#region RefNbr

		/// <summary>
		/// Up to 15 characters, upper-cased by the mask. AutoNumber draws the next number from the
		/// sequence named in QUAVEROSetup.lockBoxPayNumberingID, dated by the business date, and
		/// the selector lists every saved payment.
		/// </summary>
		[PXDBString(15, IsUnicode = true, IsKey = true, InputMask = ">CCCCCCCCCCCCCCC")]
		[PXUIField(DisplayName = "Lockbox Payment Nbr.", Visibility = PXUIVisibility.SelectorVisible)]
		[AutoNumber(typeof(Search<QUAVEROSetup.lockBoxPayNumberingID>), typeof(AccessInfo.businessDate))]
		[PXSelector(typeof(Search<QUAVEROPayment.refNbr>))]
		public virtual string RefNbr { get; set; }
		public abstract class refNbr : PX.Data.BQL.BqlString.Field<refNbr> { }
		#endregion

		#region LBPaymentID
		/// <summary>
		/// Database-generated integer assigned on insert; it is not part of the key, so PK lookups
		/// still go through RefNbr.
		/// </summary>
		[PXDBIdentity(IsKey = false)]
		[PXUIField(Visibility = PXUIVisibility.Invisible, Enabled = false)]
		public virtual int? LBPaymentID { get; set; }
		public abstract class lBPaymentID : PX.Data.BQL.BqlInt.Field<lBPaymentID> { }
		#endregion

		#region CuryID
		/// <summary>
		/// Defaults to the company's base currency; PersistingCheck Nothing lets a row save with no
		/// currency.
		/// </summary>
		[PXDBString(5, IsUnicode = true, InputMask = ">LLLLL")]
		[PXUIField(DisplayName = "Currency")]
		[PXDefault(typeof(Search<Company.baseCuryID>), PersistingCheck = PXPersistingCheck.Nothing)]
		[PXSelector(typeof(Currency.curyID))]
		public virtual string CuryID { get; set; }
		public abstract class curyID : PX.Data.BQL.BqlString.Field<curyID> { }
		#endregion

		#region CuryInfoID
		/// <summary>
		/// CurrencyInfo links the row to a currency info record. Each PXDBCurrency field below
		/// names this field, so it converts between its Cury value and its base field with that
		/// record's rate.
		/// </summary>
		[PXDBLong()]
		[CurrencyInfo()]
		public virtual long? CuryInfoID { get; set; }
		public abstract class curyInfoID : PX.Data.BQL.BqlLong.Field<curyInfoID> { }
		#endregion
		#region LineCntr
		/// <summary>
		/// Counter stored on the header, starting at 0 for a new payment.
		/// </summary>
		[PXDBInt()]
		[PXDefault(0)]
		public virtual int? LineCntr { get; set; }
		public abstract class lineCntr : PX.Data.BQL.BqlInt.Field<lineCntr> { }

		#endregion

		#region Status
		/// <summary>
		/// The BQL field class inherits from the status list class, so the Open and Completed
		/// constants nest under it. New batches default to "O", which QUAVEROOpen also holds; keep the
		/// two in step.
		/// </summary>
		public abstract class status : QUAVEROListField_Status_Payment { }
		/// <summary>
		/// Fixed width of one character, so every status code in the list must be a single letter.
		/// </summary>
		[PXDBString(1, IsFixed = true)]
		[QUAVEROListField_Status_Payment.QUAVEROList()]
		[PXDefault(CWLBIDs.QUAVEROStatusPayment.OPEN)]
		[PXUIField(DisplayName = "Status", Visibility = PXUIVisibility.SelectorVisible)]
		public virtual string Status { get; set; }
		#endregion

		#region AppliedAmount
		/// <summary>
		/// Base-currency counterpart written by the PXDBCurrency conversion on CuryAppliedAmount;
		/// it is disabled in the UI and starts at 0.
		/// </summary>
		[PXDBBaseCury()]
		[PXUIField(DisplayName = "Applied Amount",Enabled = false)]
		[PXDefault(TypeCode.Decimal, "0.0")]
		public virtual decimal? AppliedAmount { get; set; }
		public abstract class appliedAmount : PX.Data.BQL.BqlDecimal.Field<appliedAmount> { }
		#endregion

		#region CuryAppliedAmount

		[PXDBCurrency(typeof(curyInfoID), typeof(appliedAmount))]
		[PXUIField(DisplayName = "Applied Amount", Enabled = false)]
		[PXDefault(TypeCode.Decimal, "0.0")]
		public virtual decimal? CuryAppliedAmount { get; set; }
		public abstract class curyAppliedAmount : PX.Data.BQL.BqlDecimal.Field<curyAppliedAmount> { }

		#endregion
		#region AppPaymentCreateAmount
		/// <summary>
		/// Base-currency amount of application payments to create; its Cury twin is the second
		/// operand of the CuryPaymentAndApplicationAmount formula.
		/// </summary>
		[PXDBBaseCury()]
		[PXUIField(DisplayName = "Application Payments to Create", Enabled = false)]
		[PXDefault(TypeCode.Decimal, "0.0")]
		public virtual decimal? AppPaymentCreateAmount { get; set; }
		public abstract class appPaymentCreateAmount : PX.Data.BQL.BqlDecimal.Field<appPaymentCreateAmount> { }
		#endregion

		#region CuryAppPaymentCreateAmount

		[PXDBCurrency(typeof(curyInfoID), typeof(appPaymentCreateAmount))]
		[PXUIField(DisplayName = "Application Payments to Create", Enabled = false)]
		[PXDefault(TypeCode.Decimal, "0.0")]
		public virtual decimal? CuryAppPaymentCreateAmount { get; set; }
		public abstract class curyAppPaymentCreateAmount : PX.Data.BQL.BqlDecimal.Field<curyAppPaymentCreateAmount> { }

		#endregion

		#region Total
		/// <summary>
		/// Base-currency batch total; like the other amount pairs it is read-only in the UI and
		/// filled from its Cury twin.
		/// </summary>
		[PXDBBaseCury()]
		[PXUIField(DisplayName = "Lockbox Payment Total", Enabled = false)]
		[PXDefault(TypeCode.Decimal, "0.0")]
		public virtual decimal? Total { get; set; }
		public abstract class total : PX.Data.BQL.BqlDecimal.Field<total> { }
		#endregion

		#region CuryTotal
		[PXDBCurrency(typeof(curyInfoID), typeof(total))]
		[PXUIField(DisplayName = "Lockbox Payment Total", Enabled = false)]
		[PXDefault(TypeCode.Decimal, "0.0")]
		public virtual decimal? CuryTotal { get; set; }
		public abstract class curyTotal : PX.Data.BQL.BqlDecimal.Field<curyTotal> { }
		#endregion

		#region UnappliedAmount
		[PXDBBaseCury()]
		[PXUIField(DisplayName = "Unapplied Amount", Enabled = false)]
		[PXDefault(TypeCode.Decimal, "0.0")]
		public virtual decimal? UnappliedAmount { get; set; }
		public abstract class unappliedAmount : PX.Data.BQL.BqlDecimal.Field<unappliedAmount> { }
		#endregion

		#region CuryUnappliedAmount
		[PXDBCurrency(typeof(curyInfoID), typeof(unappliedAmount))]
		[PXUIField(DisplayName = "Unapplied Amount", Enabled = false)]
		[PXDefault(TypeCode.Decimal, "0.0")]
		public virtual decimal? CuryUnappliedAmount { get; set; }
		public abstract class curyUnappliedAmount : PX.Data.BQL.BqlDecimal.Field<curyUnappliedAmount> { }
		#endregion

		#region PaymentCreateAmount
		/// <summary>
		/// Base-currency amount of payments still to be created; its Cury twin is the first operand
		/// of the CuryPaymentAndApplicationAmount formula.
		/// </summary>
		[PXDBBaseCury()]
		[PXUIField(DisplayName = "Payments to Create", Enabled = false)]
		[PXDefault(TypeCode.Decimal, "0.0")]
		public virtual decimal? PaymentCreateAmount { get; set; }
		public abstract class paymentCreateAmount : PX.Data.BQL.BqlDecimal.Field<paymentCreateAmount> { }
		#endregion

		#region CuryPaymentCreateAmount
		[PXDBCurrency(typeof(curyInfoID), typeof(paymentCreateAmount))]
		[PXDefault(TypeCode.Decimal, "0.0")]
		[PXUIField(DisplayName = "Payments to Create", Enabled = false)]
		public virtual decimal? CuryPaymentCreateAmount { get; set; }
		public abstract class curyPaymentCreateAmount : PX.Data.BQL.BqlDecimal.Field<curyPaymentCreateAmount> { }
		#endregion

		#region PaymentAndApplicationAmount
		[PXDBBaseCury()]
		[PXUIField(DisplayName = "Total App & Payments", Enabled = false)]
		[PXDefault(TypeCode.Decimal, "0.0")]
		public virtual decimal? PaymentAndApplicationAmount { get; set; }
		public abstract class paymentAndApplicationAmount : PX.Data.BQL.BqlDecimal.Field<paymentAndApplicationAmount> { }

		#endregion

		#region CuryPaymentAndApplicationAmount
		/// <summary>
		/// PXFormula keeps this equal to CuryPaymentCreateAmount plus CuryAppPaymentCreateAmount
		/// and recalculates it when either changes in the cache. For example, 100.00 to create plus
		/// 40.00 in applications gives 140.00. The base column follows through the currency
		/// conversion rather than through the formula.
		/// </summary>
		[PXDBCurrency(typeof(curyInfoID), typeof(paymentAndApplicationAmount))]
		[PXDefault(TypeCode.Decimal, "0.0")]
		[PXUIField(DisplayName = "Total App & Payments", Enabled = false)]
		[PXFormula(typeof(Add<curyPaymentCreateAmount, curyAppPaymentCreateAmount>))]
		public virtual decimal? CuryPaymentAndApplicationAmount { get; set; }
		public abstract class curyPaymentAndApplicationAmount : PX.Data.BQL.BqlDecimal.Field<curyPaymentAndApplicationAmount> { }
		#endregion
		#region CheckTotalAmount
		/// <summary>
		/// PXBaseCury without DB makes this unbound: it has no column, starts at 0 on each read and
		/// holds only what code sets at runtime.
		/// </summary>
		[PXBaseCury()]
		[PXUIField(DisplayName = "Checks Total Amount", Enabled = false)]
		[PXUnboundDefault(TypeCode.Decimal, "0.0", PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual Decimal? CheckTotalAmount { get; set; }
		public abstract class checkTotalAmount : PX.Data.BQL.BqlDecimal.Field<checkTotalAmount> { }
		#endregion

		#region CuryCheckTotalAmount
		/// <summary>
		/// Unbound Cury counterpart of checkTotalAmount, converted with the same curyInfoID rate;
		/// PersistingCheck Nothing means a null value does not block saving.
		/// </summary>
		[PXCurrency(typeof(curyInfoID), typeof(checkTotalAmount))]
		[PXUIField(DisplayName = "Checks Total Amount", Enabled = false)]
		[PXUnboundDefault(TypeCode.Decimal, "0.0" ,PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual Decimal? CuryCheckTotalAmount { get; set; }
		public abstract class curyCheckTotalAmount : PX.Data.BQL.BqlDecimal.Field<curyCheckTotalAmount> { }
		#endregion

		#region CreatedByID
		/// <summary>
		/// The audit fields below are filled by the framework on insert and on each update, and
		/// none of them carries UI settings.
		/// </summary>
		[PXDBCreatedByID()]
		public virtual Guid? CreatedByID { get; set; }
		public abstract class createdByID : PX.Data.BQL.BqlGuid.Field<createdByID> { }
		#endregion
		#region CreatedByScreenID
		[PXDBCreatedByScreenID()]
		public virtual string CreatedByScreenID { get; set; }
		public abstract class createdByScreenID : PX.Data.BQL.BqlString.Field<createdByScreenID> { }
		#endregion
		#region CreatedDateTime
		[PXDBCreatedDateTime()]
		public virtual DateTime? CreatedDateTime { get; set; }
		public abstract class createdDateTime : PX.Data.BQL.BqlDateTime.Field<createdDateTime> { }
		#endregion
		#region LastModifiedByID
		[PXDBLastModifiedByID()]
		public virtual Guid? LastModifiedByID { get; set; }
		public abstract class lastModifiedByID : PX.Data.BQL.BqlGuid.Field<lastModifiedByID> { }
		#endregion
		#region LastModifiedByScreenID
		[PXDBLastModifiedByScreenID()]
		public virtual string LastModifiedByScreenID { get; set; }
		public abstract class lastModifiedByScreenID : PX.Data.BQL.BqlString.Field<lastModifiedByScreenID> { }
		#endregion
		#region LastModifiedDateTime
		[PXDBLastModifiedDateTime()]
		public virtual DateTime? LastModifiedDateTime { get; set; }
		public abstract class lastModifiedDateTime : PX.Data.BQL.BqlDateTime.Field<lastModifiedDateTime> { }
		#endregion
		#region tstamp
		/// <summary>
		/// Row version checked on save, so an update made from a stale copy of the row is rejected.
		/// </summary>
		[PXDBTimestamp()]
		[PXUIField(DisplayName = "Tstamp")]
		public virtual byte[] Tstamp { get; set; }
		public abstract class tstamp : PX.Data.BQL.BqlByteArray.Field<tstamp> { }
		#endregion
		#region NoteID
		/// <summary>
		/// Links the payment to its notes and attached files through this GUID.
		/// </summary>
		[PXNote()]
		public virtual Guid? NoteID { get; set; }
		public abstract class noteID : PX.Data.BQL.BqlGuid.Field<noteID> { }

		#endregion


	}
}
