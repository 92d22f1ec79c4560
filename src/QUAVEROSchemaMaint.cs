/*
 * Edits a QUAVEROSchema header with four nested detail views. Record types and accumulators belong
 * to the current schema, fields belong to the current record type, and actions belong to the
 * current accumulator. Two RowSelected handlers adjust the screen on each refresh. The header
 * handler shows either delimiter-related or position-related fields, depending on LayoutType. The
 * field handler enables columns based on the row's DataType and on the header's LayoutType.
 */
using PX.Common;
using PX.Data;
using PX.Data.BQL;
using PX.Data.BQL.Fluent;

namespace Alvinix.LB
{
    public class QUAVEROSchemaMaint : PXGraph<QUAVEROSchemaMaint, QUAVEROSchema>
    {
        /// <summary>
        /// Header view for the primary graph; Save, Cancel and navigation buttons come from
        /// PXGraph&lt;QUAVEROSchemaMaint, QUAVEROSchema&gt;.
        /// </summary>
        public SelectFrom<QUAVEROSchema>.View Schema;
        /// <summary>
        /// PXImport lets users load these grid rows from a file. The FromCurrent filters make each
        /// grid follow the row currently selected in its parent view.
        /// </summary>
        [PXImport]
        public SelectFrom<QUAVEROSchemaRecType>.Where<QUAVEROSchemaRecType.schemaId.IsEqual<QUAVEROSchema.schemaId.FromCurrent>>.View SchemaRecType;
        /// <summary>
        /// The filter matches both schemaId and recType, so the grid shows only the fields of the
        /// record type selected in SchemaRecType.
        /// </summary>
        [PXImport]
        public SelectFrom<QUAVEROSchemaField>.Where<QUAVEROSchemaField.schemaId.IsEqual<QUAVEROSchemaRecType.schemaId.FromCurrent>.And<QUAVEROSchemaField.recType.IsEqual<QUAVEROSchemaRecType.recType.FromCurrent>>>.View SchemaField;
        [PXImport]
        public SelectFrom<QUAVEROSchemaAccum>.Where<QUAVEROSchemaAccum.schemaId.IsEqual<QUAVEROSchema.schemaId.FromCurrent>>.View SchemaAccum;
        /// <summary>
        /// Only actions of the accumulator currently selected in SchemaAccum are shown.
        /// </summary>
        [PXImport]
        public SelectFrom<QUAVEROSchemaAction>.Where<QUAVEROSchemaAction.schemaId.IsEqual<QUAVEROSchemaAccum.schemaId.FromCurrent>.And<QUAVEROSchemaAction.accumId.IsEqual<QUAVEROSchemaAccum.accumId.FromCurrent>>>.View SchemaAction;

        #region Events
        /// <summary>
        /// Row is null when no header record is loaded. POSITIONAL shows startPos and length and
        /// hides delimiter and ignoreFirstRow, and DELIMITED does the reverse. Any other LayoutType
        /// makes no SetVisible call.
        /// </summary>
        public void _(Events.RowSelected<QUAVEROSchema> e)
        {
            QUAVEROSchema row = e.Row;

            if (row == null)
            {
                return;
            }

            switch (row.LayoutType)
            {
                case CWLBIDs.QUAVEROLayoutType.POSITIONAL:
                    PXUIFieldAttribute.SetVisible<QUAVEROSchema.delimiter>(e.Cache, row, false);
                    PXUIFieldAttribute.SetVisible<QUAVEROSchema.startPos>(e.Cache, row, true);
                    PXUIFieldAttribute.SetVisible<QUAVEROSchema.length>(e.Cache, row, true);
                    PXUIFieldAttribute.SetVisible<QUAVEROSchema.ignoreFirstRow>(e.Cache, row, false);
                    break;

                case CWLBIDs.QUAVEROLayoutType.DELIMITED:
                    PXUIFieldAttribute.SetVisible<QUAVEROSchema.delimiter>(e.Cache, row, true);
                    PXUIFieldAttribute.SetVisible<QUAVEROSchema.startPos>(e.Cache, row, false);
                    PXUIFieldAttribute.SetVisible<QUAVEROSchema.length>(e.Cache, row, false);
                    PXUIFieldAttribute.SetVisible<QUAVEROSchema.ignoreFirstRow>(e.Cache, row, true);
                    break;
            }
        }

        /// <summary>
        /// Sets per-row enablement in the field grid.
        /// </summary>
        public void _(Events.RowSelected<QUAVEROSchemaField> e)
        {
            QUAVEROSchemaField row = e.Row;

            if (row == null)
            {
                return;
            }

            // NUMBER enables only scale, DATE enables only dateFormat, and STRING disables both.
            // Any other DataType leaves them unchanged.
            switch (row.DataType)
            {
                case CWLBIDs.QUAVERODataType.NUMBER:
                    PXUIFieldAttribute.SetEnabled<QUAVEROSchemaField.dateFormat>(e.Cache, row, false);
                    PXUIFieldAttribute.SetEnabled<QUAVEROSchemaField.scale>(e.Cache, row, true);
                    break;

                case CWLBIDs.QUAVERODataType.DATE:
                    PXUIFieldAttribute.SetEnabled<QUAVEROSchemaField.dateFormat>(e.Cache, row, true);
                    PXUIFieldAttribute.SetEnabled<QUAVEROSchemaField.scale>(e.Cache, row, false);
                    break;

                case CWLBIDs.QUAVERODataType.STRING:
                    PXUIFieldAttribute.SetEnabled<QUAVEROSchemaField.dateFormat>(e.Cache, row, false);
                    PXUIFieldAttribute.SetEnabled<QUAVEROSchemaField.scale>(e.Cache, row, false);
                    break;
            }

            // The layout is read from the header through Schema.Current, not from the field row.
            // Field startPos and length are editable only when the schema is POSITIONAL.
            switch (Schema.Current.LayoutType)
            {
                case CWLBIDs.QUAVEROLayoutType.POSITIONAL:
                    PXUIFieldAttribute.SetEnabled<QUAVEROSchemaField.startPos>(e.Cache, row, true);
                    PXUIFieldAttribute.SetEnabled<QUAVEROSchemaField.length>(e.Cache, row, true);
                    break;

                case CWLBIDs.QUAVEROLayoutType.DELIMITED:
                    PXUIFieldAttribute.SetEnabled<QUAVEROSchemaField.startPos>(e.Cache, row, false);
                    PXUIFieldAttribute.SetEnabled<QUAVEROSchemaField.length>(e.Cache, row, false);
                    break;
            }
        }
        #endregion
    }
}
