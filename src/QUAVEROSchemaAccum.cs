using System;
using PX.Data;

namespace Alvinix.LB
{
    /// <summary>
    /// One accumulator of a lockbox schema; its QUAVEROSchemaAction rows say how the accumulator
    /// changes while a file is read.
    /// </summary>
    [Serializable]
    [PXCacheName(QUAVEROMessages.QUAVEROCacheName.CWLBSCHEMAACCUM)]
    public class QUAVEROSchemaAccum : PXBqlTable, IBqlTable
    {
        #region SchemaId

        /// <summary>
        /// Filled from the parent schema's identity on save, so rows inserted alongside a new
        /// schema pick up its generated ID.
        /// </summary>
        [PXDBInt(IsKey = true)]
        [PXUIField(DisplayName = "Schema ID")]
        [PXDBDefault(typeof(QUAVEROSchema.schemaId))]
        [PXParent(typeof(Select<QUAVEROSchema, Where<QUAVEROSchema.schemaId, Equal<Current<QUAVEROSchemaAccum.schemaId>>>>))]
        public virtual Int32? SchemaId { get; set; }

        public abstract class schemaId : PX.Data.BQL.BqlInt.Field<schemaId> { }

        #endregion

        #region AccumId

        /// <summary>
        /// Index into the upload's accumulator array, so it must stay below 20; slot 0 is the line
        /// counter used in error messages.
        /// </summary>
        [PXDBInt(IsKey = true)]
        [PXUIField(DisplayName = "Accumulator ID")]
        public virtual Int32? AccumId { get; set; }

        public abstract class accumId : PX.Data.BQL.BqlInt.Field<accumId> { }

        #endregion

        #region ActionCntr
        /// <summary>
        /// Last action number used; each inserted QUAVEROSchemaAction takes the next one.
        /// </summary>
        [PXDBInt()]
        [PXDefault(0)]
        [PXUIField(DisplayName = "Action Counter")]
        public virtual Int32? ActionCntr { get; set; }

        public abstract class actionCntr : PX.Data.BQL.BqlInt.Field<actionCntr> { }
        #endregion
    }
}
