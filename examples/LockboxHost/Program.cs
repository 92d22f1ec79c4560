// The host's part, and no more: publishes the customization, saves the preferences and a small
// positional schema through their screens, uploads the lockbox file named on the command line
// through Process Lockbox and prints the new payment; then presses Auto Match Customers.
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Alvinix.LB;
using PX.Data;

static class Program
{
    static int Main(string[] args)
    {
        // Takes exactly one argument, the lockbox file path; exit code 2 means a wrong argument
        // count, 1 a failed upload and 0 otherwise, even when Auto Match reports an error.
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: LockboxHost.exe <lockbox file>");
            return 2;
        }
        // A bare request and a response that writes to TextWriter.Null give the graphs a context
        // outside a web server.
        var context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
        SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("host", new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        // This is set before any graph is created, because the upload below is handed its file
        // through this session under QUAVEROPaymentEntry.SessionKey.
        HttpContext.Current = context;

        new QUAVEROCustomizationPlugin().UpdateDatabase();

        // File Layout Schemas: header 1, detail 6, trailer 9 with a total and a count of details.
        var schemas = PXGraph.CreateInstance<QUAVEROSchemaMaint>();
        // Each record type is told by the character at position 1, which every record type below
        // repeats as an unmapped field 1 of length 1.
        var schema = schemas.Schema.Insert(new QUAVEROSchema { SchemaCd = "SAMPLE", Descr = "Sample positional layout", LayoutType = "P", StartPos = 1, Length = 1 });
        // Field names no record type, so each field goes with the record type inserted last; the
        // header reads positions 2-7 as a yyMMdd date and 8-13 as the batch.
        schemas.SchemaRecType.Insert(new QUAVEROSchemaRecType { RecType = "1", IsDetail = false });
        Field(schemas, 1, 1, 1, null, "S");
        Field(schemas, 2, 2, 6, "PaymentDate", "D", format: "yyMMdd");
        Field(schemas, 3, 8, 6, "BatchID", "S");
        // Detail fields run back to back: item 2-4, check 5-10, check amount 11-18, description
        // 19-28, invoice 29-36 and invoice amount 37-44, which makes a 44-character line.
        schemas.SchemaRecType.Insert(new QUAVEROSchemaRecType { RecType = "6", IsDetail = true });
        Field(schemas, 1, 1, 1, null, "S");
        Field(schemas, 2, 2, 3, "BatchItemID", "S");
        Field(schemas, 3, 5, 6, "CheckNbr", "S");
        Field(schemas, 4, 11, 8, "CuryCheckAmount", "N", 2);
        Field(schemas, 5, 19, 10, "CustomerFileDescription", "S");
        Field(schemas, 6, 29, 8, "InvoiceNbr", "S");
        Field(schemas, 7, 37, 8, "CuryInvoiceAmount", "N", 2);
        schemas.SchemaRecType.Insert(new QUAVEROSchemaRecType { RecType = "9", IsDetail = false });
        // Trailer field 2 (positions 2-9, scale 2) and field 3 (positions 10-11) map to nothing;
        // only the actions below use them.
        Field(schemas, 1, 1, 1, null, "S");
        Field(schemas, 2, 2, 8, null, "N", 2);
        Field(schemas, 3, 10, 2, null, "N");
        // Each action goes with the accumulator inserted last. Accumulator 1 joins detail field 7,
        // the invoice amount, to trailer field 2; accumulator 2 joins detail records, with no
        // field, to trailer field 3.
        schemas.SchemaAccum.Insert(new QUAVEROSchemaAccum { AccumId = 1 });
        schemas.SchemaAction.Insert(new QUAVEROSchemaAction { RecType = "6", FieldID = 7, Action = "A" });
        schemas.SchemaAction.Insert(new QUAVEROSchemaAction { RecType = "9", FieldID = 2, Action = "T" });
        schemas.SchemaAccum.Insert(new QUAVEROSchemaAccum { AccumId = 2 });
        schemas.SchemaAction.Insert(new QUAVEROSchemaAction { RecType = "6", Action = "I" });
        schemas.SchemaAction.Insert(new QUAVEROSchemaAction { RecType = "9", FieldID = 3, Action = "T" });
        schemas.Save.Press();

        // Lockbox Preferences
        var preferences = PXGraph.CreateInstance<QUAVEROSetupMaint>();
        // SchemaId is read after the schema screen's save, so the preferences point at the stored
        // schema.
        preferences.SetupRecord.Insert(new QUAVEROSetup { LockBoxPayNumberingID = "LOCKBOX", EnableFileSchema = true, FileLayoutSchema = schema.SchemaId });
        preferences.Save.Press();

        // Process Lockbox: Upload File, with the file given in the dialog.
        HttpContext.Current.Session[QUAVEROPaymentEntry.SessionKey] =
            new PX.SM.FileInfo(Guid.NewGuid(), Path.GetFileName(args[0]), null, File.ReadAllBytes(args[0]));
        var screen = PXGraph.CreateInstance<QUAVEROPaymentEntry>();
        // Answering OK in advance lets the upload's dialog pass with no user.
        screen.PaymentRecords.View.Answer = WebDialogResult.OK;
        try
        {
            screen.uploadBankFile.Press();
        }
        catch (PXRedirectRequiredException redirect)
        {
            // A successful upload leaves by redirect; its graph holds the new payment as current,
            // and the rest of Main uses that graph.
            screen = (QUAVEROPaymentEntry)redirect.Graph;
        }
        catch (PXException error)
        {
            Console.WriteLine("Upload failed: " + error.Message);
            return 1;
        }

        var payment = screen.PaymentRecords.Current;
        Console.WriteLine($"Lockbox payment {payment.RefNbr}  status {payment.Status}");
        Console.WriteLine("Line  Batch   Item  Date        Check   Check amt  Customer file desc  Invoice   Invoice amt");
        foreach (var line in screen.PaymentLines.Select().RowCast<QUAVEROPaymentLine>())
            Console.WriteLine($"{line.LineNbr,4}  {line.BatchID,-6}  {line.BatchItemID,-4}  {line.PaymentDate:yyyy-MM-dd}  {line.CheckNbr,-6} {line.CuryCheckAmount,10:0.00}  {line.CustomerFileDescription,-18}  {line.InvoiceNbr,-8} {line.CuryInvoiceAmount,11:0.00}");
        Console.WriteLine($"Lockbox payment total {payment.CuryTotal:0.00}, checks total {payment.CuryCheckTotalAmount:0.00}");

        screen.autoMatchCustomers.Press();
        // RowSelected is raised for the payment again before the Auto Match message is read as the
        // Error of refNbr's field state; nothing follows the colon when no error is set.
        screen.PaymentRecords.Cache.RaiseRowSelected(payment);
        Console.WriteLine("Auto Match Customers: " + screen.PaymentRecords.Cache.GetStateExt<QUAVEROPayment.refNbr>(payment).Error);
        return 0;
    }

    /// <summary>
    /// Scale defaults to 0, and format defaults to "&lt;default&gt;" for fields that are not dates;
    /// for example, Field(schemas, 4, 11, 8, "CuryCheckAmount", "N", 2) is an 8-character number at
    /// positions 11-18.
    /// </summary>
    static void Field(QUAVEROSchemaMaint schemas, int id, int start, int length, string mapping, string type, int scale = 0, string format = "<default>") =>
        schemas.SchemaField.Insert(new QUAVEROSchemaField { FieldId = id, StartPos = start, Length = length, Mapping = mapping, DataType = type, Scale = scale, DateFormat = format });
}
