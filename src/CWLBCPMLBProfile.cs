/*
 * Stores rows keyed by four columns (PMInstanceID, PaymentMethodID, AcctNbr and RoutingNbr) as
 * children of a CustomerPaymentMethod. PMInstanceID is copied from the parent, and PaymentMethodID
 * is then looked up from that same parent by PMInstanceID. AcctNbr and RoutingNbr have no default,
 * so the user or calling code supplies them. The framework fills the audit, timestamp and note
 * columns on insert and update.
 */
using System;
using PX.Common;
using PX.Data;
using PX.Data.ReferentialIntegrity.Attributes;
using PX.Objects.AR;

namespace Alvinix.LB
{
    [Serializable]
    [PXCacheName(nameof(CWLBCPMLBProfile))]
    public class CWLBCPMLBProfile : PXBqlTable, IBqlTable
    {
        #region Keys
        /// <summary>
        /// A row is identified only by all four keys together, so one PMInstanceID and
        /// PaymentMethodID pair can hold many AcctNbr and RoutingNbr pairs. Find passes all four
        /// values to FindBy and returns the matching row, or null when none matches.
        /// </summary>
        public class PK : PrimaryKeyOf<CWLBCPMLBProfile>.By<pMInstanceID, paymentMethodID, acctNbr, routingNbr>
        {
            public static CWLBCPMLBProfile Find(PXGraph graph, int pMInstanceID, string paymentMethodID, string acctNbr, string routingNbr) => FindBy(graph, pMInstanceID, paymentMethodID, acctNbr, routingNbr);
        }
        #endregion

        #region PMInstanceID
        /// <summary>
        /// PXDBDefault copies the parent CustomerPaymentMethod's pMInstanceID when the row is
        /// inserted. PXParent links this row to that parent, so deleting the parent also deletes
        /// its rows here.
        /// </summary>
        [PXDBInt(IsKey = true)]
        [PXDBDefault(typeof(CustomerPaymentMethod.pMInstanceID))]
        [PXParent(typeof(Select<CustomerPaymentMethod, Where<CustomerPaymentMethod.pMInstanceID, Equal<Current<CWLBCPMLBProfile.pMInstanceID>>>>))]
        public virtual int? PMInstanceID { get; set; }

        public abstract class pMInstanceID : PX.Data.BQL.BqlInt.Field<pMInstanceID> { }
        #endregion

        #region PaymentMethodID
        /// <summary>
        /// The default is found by searching CustomerPaymentMethod for the row whose pMInstanceID
        /// equals this row's current PMInstanceID. If PMInstanceID is still empty when this field
        /// is defaulted, the search finds nothing.
        /// </summary>
        [PXDBString(10, IsKey = true, IsUnicode = true)]
        [PXDefault(typeof(Search<CustomerPaymentMethod.paymentMethodID, Where<CustomerPaymentMethod.pMInstanceID, Equal<Current<CWLBCPMLBProfile.pMInstanceID>>>>))]
        public virtual string PaymentMethodID { get; set; }

        public abstract class paymentMethodID : PX.Data.BQL.BqlString.Field<paymentMethodID> { }
        #endregion

        #region AcctNbr
        /// <summary>
        /// Both AcctNbr and RoutingNbr take up to 50 Unicode characters. They are part of the key,
        /// so two rows can share an account number if their routing numbers differ.
        /// </summary>
        [PXDBString(50, IsKey = true, IsUnicode = true)]
        [PXUIField(DisplayName = "Account Nbr")]
        public virtual string AcctNbr { get; set; }

        public abstract class acctNbr : PX.Data.BQL.BqlString.Field<acctNbr> { }
        #endregion

        #region RoutingNbr
        [PXDBString(50, IsKey = true, IsUnicode = true)]
        [PXUIField(DisplayName = "ABA/RT#")]
        public virtual string RoutingNbr { get; set; }

        public abstract class routingNbr : PX.Data.BQL.BqlString.Field<routingNbr> { }
        #endregion

        #region CreatedByID
        /// <summary>
        /// The CreatedBy and LastModified columns are set by their attributes when the row is
        /// saved, so code does not assign them.
        /// </summary>
        [PXDBCreatedByID]
        public virtual Guid? CreatedByID { get; set; }

        public abstract class createdByID : PX.Data.BQL.BqlGuid.Field<createdByID> { }
        #endregion

        #region CreatedByScreenID
        [PXDBCreatedByScreenID]
        public virtual string CreatedByScreenID { get; set; }

        public abstract class createdByScreenID : PX.Data.BQL.BqlString.Field<createdByScreenID> { }
        #endregion

        #region CreatedDateTime
        [PXDBCreatedDateTime]
        public virtual DateTime? CreatedDateTime { get; set; }

        public abstract class createdDateTime : PX.Data.BQL.BqlDateTime.Field<createdDateTime> { }
        #endregion

        #region LastModifiedByID
        [PXDBLastModifiedByID]
        public virtual Guid? LastModifiedByID { get; set; }

        public abstract class lastModifiedByID : PX.Data.BQL.BqlGuid.Field<lastModifiedByID> { }
        #endregion

        #region LastModifiedByScreenID
        [PXDBLastModifiedByScreenID]
        public virtual string LastModifiedByScreenID { get; set; }

        public abstract class lastModifiedByScreenID : PX.Data.BQL.BqlString.Field<lastModifiedByScreenID> { }
        #endregion

        #region LastModifiedDateTime
        [PXDBLastModifiedDateTime]
        public virtual DateTime? LastModifiedDateTime { get; set; }

        public abstract class lastModifiedDateTime : PX.Data.BQL.BqlDateTime.Field<lastModifiedDateTime> { }
        #endregion

        #region Tstamp
        /// <summary>
        /// The framework uses this row version to detect that another process changed the row after
        /// it was read, and then rejects the save.
        /// </summary>
        [PXDBTimestamp]
        [PXUIField(DisplayName = "Tstamp")]
        public virtual byte[] Tstamp { get; set; }

        public abstract class tstamp : PX.Data.BQL.BqlByteArray.Field<tstamp> { }
        #endregion

        #region NoteID
        /// <summary>
        /// PXNote gives the row a NoteID, which links notes and attached files to it.
        /// </summary>
        [PXNote]
        public virtual Guid? NoteID { get; set; }

        public abstract class noteID : PX.Data.BQL.BqlGuid.Field<noteID> { }
        #endregion
    }
}
