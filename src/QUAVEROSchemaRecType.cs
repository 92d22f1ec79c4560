/*
 * Stores one record type of a lockbox schema as a child row of QUAVEROSchema. Rows are identified
 * by the parent schema's ID together with a record type code of up to 10 characters. The PXParent
 * link ties each row to its schema, and PXDBDefault copies the parent's schemaId into the row when
 * it is saved. Beyond the key, a row carries a description, an action counter, a detail flag and
 * standard audit, concurrency and note fields.
 */
using System;
using PX.Data;
using PX.Data.ReferentialIntegrity.Attributes;

namespace Alvinix.LB
{
    /// <summary>
    /// One record type within a lockbox schema; rows are children of QUAVEROSchema and are keyed by
    /// the parent's identity plus the record type code.
    /// </summary>
    [Serializable]
    [PXCacheName(QUAVEROMessages.QUAVEROCacheName.CWLBSCHEMARECORDS)]
    public class QUAVEROSchemaRecType : PXBqlTable, IBqlTable
    {
        #region Keys
        /// <summary>
        /// The primary key is composite, so the same record type code can appear in different
        /// schemas but only once within one schema.
        /// </summary>
        public class PK : PrimaryKeyOf<QUAVEROSchemaRecType>.By<schemaId, recType>
        {
            /// <summary>
            /// Looks up a single row by schema ID and record type code through the framework's
            /// FindBy.
            /// </summary>
            public static QUAVEROSchemaRecType Find(PXGraph graph, int schemaId, string recType) => FindBy(graph, schemaId, recType);
        }
        #endregion

        #region SchemaId

        /// <summary>
        /// PXDBDefault fills SchemaId from the current parent schema when the row is saved, so new
        /// children need no manual ID. The selector stores the integer ID but shows and accepts
        /// schemaCd, with descr as the description. PXParent links each row to its schema, so the
        /// parent's cache manages its children, including deletion.
        /// </summary>
        [PXDBInt(IsKey = true)]
        [PXUIField(DisplayName = "Schema ID")]
        [PXDBDefault(typeof(QUAVEROSchema.schemaId))]
        [PXSelector(typeof(Search<QUAVEROSchema.schemaId>), typeof(QUAVEROSchema.schemaCd), typeof(QUAVEROSchema.descr), SubstituteKey = typeof(QUAVEROSchema.schemaCd), DescriptionField = typeof(QUAVEROSchema.descr))]
        [PXParent(typeof(Select<QUAVEROSchema, Where<QUAVEROSchema.schemaId, Equal<Current<QUAVEROSchemaRecType.schemaId>>>>))]
        public virtual Int32? SchemaId { get; set; }

        public abstract class schemaId : PX.Data.BQL.BqlInt.Field<schemaId> { }

        #endregion

        #region RecType

        /// <summary>
        /// Part of the key and limited to 10 characters; together with SchemaId it must be unique.
        /// </summary>
        [PXDBString(10, IsKey = true)]
        [PXUIField(DisplayName = "Record Type")]
        public virtual String RecType { get; set; }

        public abstract class recType : PX.Data.BQL.BqlString.Field<recType> { }

        #endregion

        #region Descr

        /// <summary>
        /// Unicode text of up to 500 characters, so non-ASCII descriptions are stored intact.
        /// </summary>
        [PXDBString(500, IsUnicode = true)]
        [PXUIField(DisplayName = "Descr")]
        public virtual String Descr { get; set; }

        public abstract class descr : PX.Data.BQL.BqlString.Field<descr> { }

        #endregion

        #region ActionCntr    
        /// <summary>
        /// Nullable integer with no default set here, so new rows start with null.
        /// </summary>
        [PXDBInt()]
        [PXUIField(DisplayName = "Action Counter")]
        public virtual Int32? ActionCntr { get; set; }

        public abstract class actionCntr : PX.Data.BQL.BqlInt.Field<actionCntr> { }
        #endregion

        #region IsDetail
        /// <summary>
        /// Nullable flag with no default, so a new row is neither detail nor non-detail until it is
        /// set.
        /// </summary>
        [PXDBBool()]
        [PXUIField(DisplayName = "Is Detail Rec")]
        public virtual Boolean? IsDetail { get; set; }

        public abstract class isDetail : PX.Data.BQL.BqlBool.Field<isDetail> { }
        #endregion

        #region System Columns

        #region CreatedByID
        /// <summary>
        /// The audit fields below are filled by the framework when rows are created or modified,
        /// not by application code.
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

        #region tstamp
        /// <summary>
        /// The database row version is used for optimistic concurrency, so a save fails if another
        /// session changed the same row after it was read.
        /// </summary>
        [PXDBTimestamp]
        [PXUIField(DisplayName = "Tstamp")]
        public virtual byte[] Tstamp { get; set; }
        public abstract class tstamp : PX.Data.BQL.BqlByteArray.Field<tstamp> { }
        #endregion

        #region NoteID
        /// <summary>
        /// PXNote gives each row a Guid that links it to notes and attached files.
        /// </summary>
        [PXNote()]
        public virtual Guid? NoteID { get; set; }
        public abstract class noteID : PX.Data.BQL.BqlGuid.Field<noteID> { }
        #endregion

        #endregion
    }
}
