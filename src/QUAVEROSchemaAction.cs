using System;
using PX.Data;

namespace Alvinix.LB
{
    /// <summary>
    /// One action of a schema accumulator, run for each line of the given record type: "I"
    /// increments, "R" resets, "A" adds a field's number value and "T" tests the accumulator
    /// against a field.
    /// </summary>
    [Serializable]
    [PXCacheName(QUAVEROMessages.QUAVEROCacheName.CWLBSCHEMAACTIONS)]
    public class QUAVEROSchemaAction : PXBqlTable, IBqlTable
    {
        #region SchemaId

        /// <summary>
        /// Filled from the parent accumulator on save.
        /// </summary>
        [PXDBInt(IsKey = true)]
        [PXUIField(DisplayName = "Schema ID")]
        [PXDBDefault(typeof(QUAVEROSchemaAccum.schemaId))]
        [PXParent(typeof(Select<QUAVEROSchemaAccum,
            Where<QUAVEROSchemaAccum.schemaId, Equal<Current<QUAVEROSchemaAction.schemaId>>,
            And<QUAVEROSchemaAccum.accumId, Equal<Current<QUAVEROSchemaAction.accumId>>>>>))]
        public virtual Int32? SchemaId { get; set; }

        public abstract class schemaId : PX.Data.BQL.BqlInt.Field<schemaId> { }

        #endregion

        #region AccumId

        [PXDBInt(IsKey = true)]
        [PXUIField(DisplayName = "Accumulator ID")]
        [PXDBDefault(typeof(QUAVEROSchemaAccum.accumId))]
        public virtual Int32? AccumId { get; set; }

        public abstract class accumId : PX.Data.BQL.BqlInt.Field<accumId> { }

        #endregion

        #region ActionId

        /// <summary>
        /// Each inserted action takes the next number from the parent's actionCntr, so actions must
        /// be inserted through a graph that holds the accumulator.
        /// </summary>
        [PXDBInt(IsKey = true)]
        [PXLineNbr(typeof(QUAVEROSchemaAccum.actionCntr))]
        [PXUIField(DisplayName = "Action ID", Visible = false, Enabled = false)]
        public virtual Int32? ActionId { get; set; }

        public abstract class actionId : PX.Data.BQL.BqlInt.Field<actionId> { }

        #endregion

        #region RecType

        /// <summary>
        /// The action runs only on lines of this record type.
        /// </summary>
        [PXDBString(10)]
        [PXUIField(DisplayName = "Record Type")]
        public virtual String RecType { get; set; }

        public abstract class recType : PX.Data.BQL.BqlString.Field<recType> { }

        #endregion

        #region FieldID

        /// <summary>
        /// 1-based position of the field the "A" and "T" actions read.
        /// </summary>
        [PXDBInt()]
        [PXUIField(DisplayName = "Field ID")]
        public virtual Int32? FieldID { get; set; }

        public abstract class fieldID : PX.Data.BQL.BqlInt.Field<fieldID> { }

        #endregion

        #region Action

        [PXDBString(1, IsFixed = true)]
        [QUAVEROSchemaActions_Action.QUAVEROList()]
        [PXUIField(DisplayName = "Action")]
        public virtual String Action { get; set; }

        public abstract class action : PX.Data.BQL.BqlString.Field<action> { }

        #endregion

        #region Enabled

        /// <summary>
        /// Disabled actions are skipped by the parser.
        /// </summary>
        [PXDBBool()]
        [PXDefault(true)]
        [PXUIField(DisplayName = "Enabled")]
        public virtual Boolean? Enabled { get; set; }

        public abstract class enabled : PX.Data.BQL.BqlBool.Field<enabled> { }

        #endregion
    }
}
