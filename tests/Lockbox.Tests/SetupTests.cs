/*
 * Tests the lockbox setup screens. Publishing creates the LOCKBOX numbering, and the preferences
 * record stores the file schema settings. Schema maintenance saves child rows under the schema's
 * final id and sets field states by layout and data type, and lockbox profiles hang off customer
 * payment methods. Each test drives the screen graph as a user would, raising RowSelected before
 * reading field states, and reads saved rows back through fresh graphs.
 */
using System;
using System.Linq;
using PX.Data;
using PX.Objects.AR;
using PX.Objects.CS;
using Xunit;

namespace Alvinix.LB.Tests
{
    /// <summary>Publish, Lockbox preferences, file layout schemas and lockbox profiles.</summary>
    public class SetupTests : HostTest
    {
        [Fact]
        public void Publish_creates_the_lockbox_numbering_and_a_second_publish_keeps_an_edited_one()
        {
            // Publishing builds LOCKBOX with one sequence from LB000001 to LB999999, step 1 and a
            // warning at LB999899. The last number is LB000000, so the first one issued is
            // LB000001.
            new QUAVEROCustomizationPlugin().UpdateDatabase();

            var graph = PXGraph.CreateInstance<NumberingMaint>();
            graph.Header.Current = graph.Header.Search<Numbering.numberingID>("LOCKBOX");
            NumberingSequence sequence = graph.Sequence.Select();
            Assert.Equal(("Lock Box Number", "<NEW>", false), (graph.Header.Current.Descr, graph.Header.Current.NewSymbol, graph.Header.Current.UserNumbering));
            Assert.Equal(("LB000001", "LB999999", "LB000000", "LB999899", 1, new DateTime(1990, 1, 1)),
                (sequence.StartNbr, sequence.EndNbr, sequence.LastNbr, sequence.WarnNbr, sequence.NbrStep, sequence.StartDate));

            // The second publish neither overwrites nor duplicates: the edited description
            // survives, with still one numbering and one sequence.
            graph.Header.Current.Descr = "Edited";
            graph.Header.Update(graph.Header.Current);
            graph.Actions.PressSave();
            new QUAVEROCustomizationPlugin().UpdateDatabase();

            var numberings = PXSelect<Numbering>.Select(new PXGraph()).RowCast<Numbering>().ToList();
            Assert.Equal("Edited", Assert.Single(numberings).Descr);
            Assert.Single(PXSelect<NumberingSequence>.Select(new PXGraph()));
        }

        [Fact]
        public void Lockbox_preferences_are_saved_and_read_back()
        {
            var graph = PXGraph.CreateInstance<QUAVEROSetupMaint>();
            graph.SetupRecord.Insert(new QUAVEROSetup { LockBoxPayNumberingID = "LOCKBOX", EnableFileSchema = true, FileLayoutSchema = 7 });
            graph.Save.Press();

            var reader = PXGraph.CreateInstance<QUAVEROSetupMaint>();
            QUAVEROSetup setup = reader.SetupRecord.Select();
            Assert.Equal(("LOCKBOX", true, 7), (setup.LockBoxPayNumberingID, setup.EnableFileSchema, setup.FileLayoutSchema));

            var cache = reader.SetupRecord.Cache;
            // The layout schema field is visible only while the file schema is enabled;
            // RowSelected must be raised after each change to refresh it.
            cache.RaiseRowSelected(setup);
            Assert.True(cache.GetStateExt<QUAVEROSetup.fileLayoutSchema>(setup).Visible);
            setup = (QUAVEROSetup)cache.UpdateFromUI<QUAVEROSetup.enableFileSchema>(setup, false);
            cache.RaiseRowSelected(setup);
            Assert.False(cache.GetStateExt<QUAVEROSetup.fileLayoutSchema>(setup).Visible);
        }

        [Fact]
        public void A_schema_is_saved_with_its_children_under_its_new_id()
        {
            var graph = PXGraph.CreateInstance<QUAVEROSchemaMaint>();
            // The unsaved schema gets a temporary negative id, which its child rows copy.
            var schema = graph.Schema.Insert(new QUAVEROSchema { SchemaCd = "BANK", LayoutType = "P", StartPos = 1, Length = 1 });
            var temporaryId = schema.SchemaId;
            graph.SchemaRecType.Insert(new QUAVEROSchemaRecType { RecType = "6", IsDetail = true });
            var field = graph.SchemaField.Insert(new QUAVEROSchemaField { FieldId = 1, StartPos = 1, Length = 1 });
            graph.SchemaField.Insert(new QUAVEROSchemaField { FieldId = 2, StartPos = 2, Length = 5, DataType = "N", Scale = 2, Mapping = "CuryCheckAmount" });
            graph.SchemaAccum.Insert(new QUAVEROSchemaAccum { AccumId = 1 });
            // The action sets no AccumId or ActionId; it takes accumulator 1 from the current
            // accumulator and is numbered 1.
            graph.SchemaAction.Insert(new QUAVEROSchemaAction { RecType = "6", FieldID = 2, Action = "A" });
            Assert.True(temporaryId < 0);
            Assert.Equal(temporaryId, field.SchemaId);

            // Saving replaces the temporary id with a positive one in the header and every child
            // row.
            graph.Save.Press();

            var reader = new PXGraph();
            int id = ((QUAVEROSchema)PXSelect<QUAVEROSchema>.Select(reader)).SchemaId.Value;
            Assert.True(id > 0);
            Assert.Equal("6", ((QUAVEROSchemaRecType)PXSelect<QUAVEROSchemaRecType>.Select(reader)).RecType);
            Assert.All(PXSelect<QUAVEROSchemaRecType>.Select(reader).RowCast<QUAVEROSchemaRecType>(), r => Assert.Equal(id, r.SchemaId));
            // Both fields took record type 6 from the record type current when they were inserted.
            Assert.Equal(new[] { (id, "6", 1), (id, "6", 2) }, PXSelect<QUAVEROSchemaField>.Select(reader).RowCast<QUAVEROSchemaField>().Select(f => (f.SchemaId.Value, f.RecType, f.FieldId.Value)));
            Assert.Equal(id, ((QUAVEROSchemaAccum)PXSelect<QUAVEROSchemaAccum>.Select(reader)).SchemaId);
            QUAVEROSchemaAction action = PXSelect<QUAVEROSchemaAction>.Select(reader);
            Assert.Equal((id, 1, 1, "A"), (action.SchemaId.Value, action.AccumId.Value, action.ActionId.Value, action.Action));
        }

        [Fact]
        public void The_layout_type_shows_its_settings_and_the_data_type_enables_its_own()
        {
            var graph = PXGraph.CreateInstance<QUAVEROSchemaMaint>();
            var schema = graph.Schema.Insert(new QUAVEROSchema { SchemaCd = "BANK", LayoutType = "P" });
            graph.SchemaRecType.Insert(new QUAVEROSchemaRecType { RecType = "6" });
            var field = graph.SchemaField.Insert(new QUAVEROSchemaField { FieldId = 1, DataType = "N" });
            PXCache schemas = graph.Schema.Cache, fields = graph.SchemaField.Cache;

            schemas.RaiseRowSelected(schema);
            fields.RaiseRowSelected(field);
            // A positional layout shows start position and length and hides the delimiter
            // settings.
            Assert.Equal((true, true, false, false), (schemas.GetStateExt<QUAVEROSchema.startPos>(schema).Visible, schemas.GetStateExt<QUAVEROSchema.length>(schema).Visible,
                schemas.GetStateExt<QUAVEROSchema.delimiter>(schema).Visible, schemas.GetStateExt<QUAVEROSchema.ignoreFirstRow>(schema).Visible));
            // Numeric type enables scale but not date format, and positional fields keep start and
            // length enabled.
            Assert.Equal((true, false, true, true), (fields.GetStateExt<QUAVEROSchemaField.scale>(field).Enabled, fields.GetStateExt<QUAVEROSchemaField.dateFormat>(field).Enabled,
                fields.GetStateExt<QUAVEROSchemaField.startPos>(field).Enabled, fields.GetStateExt<QUAVEROSchemaField.length>(field).Enabled));

            // Switching to a delimited layout swaps the visible settings and disables field start
            // and length. The date type enables date format and disables scale.
            schemas.UpdateFromUI<QUAVEROSchema.layoutType>(schema, "D");
            fields.UpdateFromUI<QUAVEROSchemaField.dataType>(field, "D");
            schemas.RaiseRowSelected(schema);
            fields.RaiseRowSelected(field);
            Assert.Equal((false, false, true, true), (schemas.GetStateExt<QUAVEROSchema.startPos>(schema).Visible, schemas.GetStateExt<QUAVEROSchema.length>(schema).Visible,
                schemas.GetStateExt<QUAVEROSchema.delimiter>(schema).Visible, schemas.GetStateExt<QUAVEROSchema.ignoreFirstRow>(schema).Visible));
            Assert.Equal((false, true, false, false), (fields.GetStateExt<QUAVEROSchemaField.scale>(field).Enabled, fields.GetStateExt<QUAVEROSchemaField.dateFormat>(field).Enabled,
                fields.GetStateExt<QUAVEROSchemaField.startPos>(field).Enabled, fields.GetStateExt<QUAVEROSchemaField.length>(field).Enabled));

            // The string type enables neither scale nor date format.
            fields.UpdateFromUI<QUAVEROSchemaField.dataType>(field, "S");
            fields.RaiseRowSelected(field);
            Assert.False(fields.GetStateExt<QUAVEROSchemaField.scale>(field).Enabled || fields.GetStateExt<QUAVEROSchemaField.dateFormat>(field).Enabled);
        }

        [Fact]
        public void Lockbox_profiles_take_the_customer_payment_method_of_their_screen()
        {
            var graph = PXGraph.CreateInstance<CustomerPaymentMethodMaint>();
            var method = graph.CustomerPaymentMethod.Insert(new CustomerPaymentMethod { BAccountID = 1, PaymentMethodID = "CHECK" });
            var profiles = graph.GetExtension<CWLBxCustomerPaymentMethodMaint>().QUAVEROProfiles;
            profiles.Insert(new CWLBCPMLBProfile { AcctNbr = "111", RoutingNbr = "021000021" });
            profiles.Insert(new CWLBCPMLBProfile { AcctNbr = "222", RoutingNbr = "021000021" });
            // A second profile with the same account and routing numbers on the same method is
            // rejected: Insert returns null and only two profiles are saved.
            Assert.Null(profiles.Insert(new CWLBCPMLBProfile { AcctNbr = "111", RoutingNbr = "021000021" }));
            graph.Save.Press();

            var saved = PXSelect<CWLBCPMLBProfile>.Select(new PXGraph()).RowCast<CWLBCPMLBProfile>().ToList();
            Assert.Equal(2, saved.Count);
            // After the save the method has a positive PMInstanceID, and both profiles carry it
            // along with the method's payment method id.
            Assert.True(method.PMInstanceID > 0);
            Assert.All(saved, p => Assert.Equal((method.PMInstanceID, "CHECK"), (p.PMInstanceID, p.PaymentMethodID)));
        }
    }
}
