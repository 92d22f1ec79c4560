/*
 * Settings record whose LockBoxPayNumberingID drives the AutoNumber on QUAVEROPayment.RefNbr and
 * whose EnableFileSchema flag controls whether FileLayoutSchema is shown. Besides these three
 * settings it carries only audit, timestamp and note fields, and it declares no key field.
 */
using PX.Data;
using PX.Data.BQL.Fluent;
using PX.Objects.AR;
using PX.Objects.AP;
using System;
using PX.Data.ReferentialIntegrity.Attributes;
using PX.Objects.CS;

namespace Alvinix.LB
{
	/// <summary>
	/// Module settings read by QUAVEROPayment numbering. It holds the number sequence and the optional
	/// import layout.
	/// </summary>
	[Serializable]
	[PXCacheName(QUAVEROMessages.QUAVEROCacheName.CWLBSETUP)]
	[PXPrimaryGraph(typeof(QUAVEROSetupMaint))]
	public class QUAVEROSetup : PXBqlTable, IBqlTable
	{
		#region LockBoxPayNumberingID
		/// <summary>
		/// Sequence used for QUAVEROPayment.RefNbr. It defaults to an empty string, not null, so a
		/// saved setup can point at no sequence; the selector limits entry to existing Numbering
		/// rows.
		/// </summary>
		[PXDBString(10, IsUnicode = true)]
		[PXDefault("")]
		[PXUIField(DisplayName = "LockBox Number Sequence:")]
		[PXSelector(typeof(Numbering.numberingID), DescriptionField = typeof(Numbering.descr))]
		public virtual String LockBoxPayNumberingID { get; set; }
		/// <summary>
		/// BQL field referenced by the Search in QUAVEROPayment's AutoNumber attribute; renaming it
		/// breaks that reference.
		/// </summary>
		public abstract class lockBoxPayNumberingID : PX.Data.BQL.BqlString.Field<lockBoxPayNumberingID> { }
		#endregion
		#region EnableFileSchema
		/// <summary>
		/// Defaults to false, so a new setup row hides the schema picker until this is checked.
		/// </summary>
		[PXDBBool()]
		[PXDefault(false)]
		[PXUIField(DisplayName = "Enable File Layout Schema")]
		public virtual bool? EnableFileSchema { get; set; }
		public abstract class enableFileSchema : PX.Data.BQL.BqlBool.Field<enableFileSchema> { }
		#endregion
		#region FileLayoutSchema
		/// <summary>
		/// Stores the integer schemaId, while the picker shows and accepts schemaCd through
		/// SubstituteKey, with code and description as columns. No default is set, so the value may
		/// be null. PXUIVisible only hides the field when EnableFileSchema is off and leaves any
		/// chosen schema stored.
		/// </summary>
		[PXDBInt()]
		[PXSelector(typeof
			(Search<QUAVEROSchema.schemaId>),
			typeof(QUAVEROSchema.schemaCd),
			typeof(QUAVEROSchema.descr),
			SubstituteKey = typeof(QUAVEROSchema.schemaCd),
			DescriptionField = typeof(QUAVEROSchema.descr))]
		[PXUIVisible(typeof(Where<enableFileSchema, Equal<True>>))]
		[PXUIField(DisplayName = "File Layout Schema")]
		public virtual int? FileLayoutSchema { get; set; }
		public abstract class fileLayoutSchema : PX.Data.BQL.BqlInt.Field<fileLayoutSchema> { }
		#endregion
		#region CreatedByID
		/// <summary>
		/// Audit fields filled by the framework on insert and update.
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
		/// Row version checked on save, so two sessions editing the settings cannot silently
		/// overwrite each other.
		/// </summary>
		[PXDBTimestamp()]
		[PXUIField(DisplayName = "Tstamp")]
		public virtual byte[] Tstamp { get; set; }
		public abstract class tstamp : PX.Data.BQL.BqlByteArray.Field<tstamp> { }
		#endregion
		#region NoteID
		/// <summary>
		/// GUID that ties notes and attachments to the settings row.
		/// </summary>
		[PXNote()]
		public virtual Guid? NoteID { get; set; }
		public abstract class noteID : PX.Data.BQL.BqlGuid.Field<noteID> { }
		#endregion
	}
}
