using System;
using PX.Data;

namespace Alvinix.LB
{
    /// <summary>
    /// One field of a record type within a lockbox schema; rows are children of QUAVEROSchemaRecType
    /// and are keyed by the parent's schema and record type plus the field number.
    /// </summary>
    [Serializable]
    [PXCacheName(QUAVEROMessages.QUAVEROCacheName.CWLBSCHEMAFIELDS)]
    public class QUAVEROSchemaField : PXBqlTable, IBqlTable
    {
        #region SchemaId

        /// <summary>
        /// Filled from the parent record type's schema on save, so rows inserted alongside a new
        /// schema pick up its generated ID.
        /// </summary>
        [PXDBInt(IsKey = true)]
        [PXUIField(DisplayName = "Schema ID")]
        [PXDBDefault(typeof(QUAVEROSchemaRecType.schemaId))]
        [PXParent(typeof(Select<QUAVEROSchemaRecType,
            Where<QUAVEROSchemaRecType.schemaId, Equal<Current<QUAVEROSchemaField.schemaId>>,
            And<QUAVEROSchemaRecType.recType, Equal<Current<QUAVEROSchemaField.recType>>>>>))]
        public virtual Int32? SchemaId { get; set; }

        public abstract class schemaId : PX.Data.BQL.BqlInt.Field<schemaId> { }

        #endregion

        #region RecType

        /// <summary>
        /// Record type code of the parent; the parser compares it with the code read from each line.
        /// </summary>
        [PXDBString(10, IsKey = true)]
        [PXUIField(DisplayName = "Record Type")]
        [PXDBDefault(typeof(QUAVEROSchemaRecType.recType))]
        public virtual String RecType { get; set; }

        public abstract class recType : PX.Data.BQL.BqlString.Field<recType> { }

        #endregion

        #region FieldId

        /// <summary>
        /// Orders the fields of a record type; the parser cuts positional fields in FieldId order.
        /// </summary>
        [PXDBInt(IsKey = true)]
        [PXUIField(DisplayName = "Field ID")]
        public virtual Int32? FieldId { get; set; }

        public abstract class fieldId : PX.Data.BQL.BqlInt.Field<fieldId> { }

        #endregion

        #region Enabled

        /// <summary>
        /// Disabled fields are skipped by the parser.
        /// </summary>
        [PXDBBool()]
        [PXDefault(true)]
        [PXUIField(DisplayName = "Enabled")]
        public virtual Boolean? Enabled { get; set; }

        public abstract class enabled : PX.Data.BQL.BqlBool.Field<enabled> { }

        #endregion

        #region StartPos

        /// <summary>
        /// 1-based position of the field in a positional line; unused for delimited layouts.
        /// </summary>
        [PXDBInt()]
        [PXUIField(DisplayName = "Start Position")]
        public virtual Int32? StartPos { get; set; }

        public abstract class startPos : PX.Data.BQL.BqlInt.Field<startPos> { }

        #endregion

        #region Length

        [PXDBInt()]
        [PXUIField(DisplayName = "Length")]
        public virtual Int32? Length { get; set; }

        public abstract class length : PX.Data.BQL.BqlInt.Field<length> { }

        #endregion

        #region DataType

        /// <summary>
        /// "S" for string, "D" for date and "N" for number; new fields start as strings.
        /// </summary>
        [PXDBString(1, IsFixed = true)]
        [QUAVEROSchemaField_DataType.QUAVEROList()]
        [PXDefault(CWLBIDs.QUAVERODataType.STRING)]
        [PXUIField(DisplayName = "Data Type")]
        public virtual String DataType { get; set; }

        public abstract class dataType : PX.Data.BQL.BqlString.Field<dataType> { }

        #endregion

        #region Scale

        /// <summary>
        /// Number of implied decimals of a number field; for example "12345" with scale 2 reads as
        /// 123.45.
        /// </summary>
        [PXDBInt()]
        [PXDefault(0)]
        [PXUIField(DisplayName = "Scale")]
        public virtual Int32? Scale { get; set; }

        public abstract class scale : PX.Data.BQL.BqlInt.Field<scale> { }

        #endregion

        #region DateFormat

        /// <summary>
        /// .NET pattern of a date field, or "&lt;default&gt;" for culture-dependent free parsing.
        /// </summary>
        [PXDBString(20)]
        [QUAVEROSchemaFields_DateFormat.QUAVEROList()]
        [PXDefault(CWLBIDs.QUAVERODateFormat.DATEFORMAT00)]
        [PXUIField(DisplayName = "Date Format")]
        public virtual String DateFormat { get; set; }

        public abstract class dateFormat : PX.Data.BQL.BqlString.Field<dateFormat> { }

        #endregion

        #region Mapping

        /// <summary>
        /// Name of the payment line field the value is written to; null leaves the field unmapped.
        /// </summary>
        [PXDBString(50)]
        [QUAVEROSchemaFields_Mapping.QUAVEROList()]
        [PXUIField(DisplayName = "Mapping")]
        public virtual String Mapping { get; set; }

        public abstract class mapping : PX.Data.BQL.BqlString.Field<mapping> { }

        #endregion
    }
}
