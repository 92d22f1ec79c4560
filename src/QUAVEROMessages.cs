/*
 * Holds the user-facing texts of the lockbox module: setup messages, cache names, errors, the
 * labels that CWLBIDs pairs with its stored codes, view names and date format labels. The label
 * classes mirror CWLBIDs class for class. Their constants must stay in the same order as the codes
 * there, because TX_LIST reads them by position. Several error texts are composite formats whose
 * numbered placeholders the caller fills.
 */
using PX.Common;

namespace Alvinix.LB
{
    /// <summary>
    /// Classes marked PXLocalizable have their strings collected for translation. The
    /// QUAVERODateFormat class below is not marked, so its texts stay untranslated.
    /// </summary>
    public static class QUAVEROMessages
    {
        [PXLocalizable]
        public static class QUAVEROCustomizationMessages
        {
            public const string UP_DATABASE_EVENT = "Lockbox Customization Plugin";
            public const string SEQUENCE_INSERTED = "Default Lockbox Numbering Sequence Inserted";
        }
        [PXLocalizable]
        public static class QUAVEROCacheName
        {
            /// <summary>
            /// Most of these names reuse a type name such as QUAVEROSetup. CWLBCPMLBPROFILE instead
            /// keeps the CWLB form of its DAC name, CWLBCPMLBProfile.
            /// </summary>
            public const string CWLBSETUP = "QUAVEROSetup";
            public const string CWLBPAYMENT = "QUAVEROPayment";
            public const string CWLBPAYMENT_LINES = "QUAVEROPaymentLine";
            public const string CWLBPAYMENT_INVOICE = "QUAVEROPaymentInvoice";
            public const string CWLBPAYMENT_IMPORT = "QUAVEROPaymentLineImport";
            public const string CWLBLICENSE = "QUAVEROLicense";
            public const string CWLBCPMLBPROFILE = "CWLBCPMLBProfile";
            public const string CWLBSCHEMA = "QUAVEROSchema";
            public const string CWLBSCHEMARECORDS = "QUAVEROSchemaRecType";
            public const string CWLBSCHEMAFIELDS = "QUAVEROSchemaField";
            public const string CWLBSCHEMAACTIONS = "QUAVEROSchemaAction";
            public const string CWLBSCHEMAACCUM = "QUAVEROSchemaAccum";
        }

        [PXLocalizable]
        public static class QUAVEROError
        {
            public const string NO_VALID_LICENSE = "No valid Lockbox license key was found, please correct.";
            public const string INVOICE_USED = "Invoice already used on this Lockbox Document.";
            public const string BAI_FILE_BAD_FORMAT = "Supplied BAI file is not correctly formatted.";
            public const string BAI_FILE_BAD_EXTENSION = "Supplied BAI must be txt extension";

            /// <summary>
            /// {0} takes the customer, and {1} follows as a separate sentence after it.
            /// </summary>
            public const string ERROR_CREATING_PAYMENT_FOR_CUSTOMER = "There was an error creating a Payment for customer {0}. {1}";

            /// <summary>
            /// This is a generic wrapper: {0} is the message and {1} is the line number.
            /// </summary>
            public const string PARSE_ERROR = "{0} - Line#: {1}";
            /// <summary>
            /// The placeholders are, in order, the line number, the field number and the field
            /// value.
            /// </summary>
            public const string PARSE_ERROR_EXTRAFIELDS = "File Format Error: Extra field(s) in file - Line#: {0}  Field #: {1}   Value: {2}";
            /// <summary>
            /// {0} names the error, followed by line, field number and value. The Action variant
            /// below uses the same order with its own prefix.
            /// </summary>
            public const string PARSE_ERROR_FIELDFORMAT = "File Format Error: {0} = Line #: {1}  Field #: {2}  Value: {3}";
            public const string PARSE_ERROR_ACTIONFILEFMT = "Action: File Format Error: {0} = Line #: {1}  Field#: {2}  Value: {3}";
            /// <summary>
            /// Five placeholders: the line number, the accumulator number and its value, then the
            /// field number and its value.
            /// </summary>
            public const string PARSE_ERROR_ACTIONFAILED = "Action: Verification Test Failed - Line#: {0}   Accumulator#: {1} = {2} Field#: {3} = {4}";
            /// <summary>
            /// {0} is the line number.
            /// </summary>
            public const string PARSE_ERROR_LINEINSERT = "File Upload Error: Inserting Line Failed = Line #: {0}";
        }

        [PXLocalizable]
        public static class QUAVERODataType
        {
            /// <summary>
            /// These labels pair by position with the CWLBIDs.QUAVERODataType codes "S", "D" and
            /// "N".
            /// </summary>
            public const string STRING = "String";
            public const string DATE = "Date";
            public const string NUMBER = "Number";
        }
        [PXLocalizable]
        public static class QUAVEROLayoutType
        {
            public const string POSITIONAL = "Positional";
            public const string DELIMITED = "Delimited";
        }

        [PXLocalizable]
        public static class QUAVEROMatchType
        {
            public const string AUTO = "Auto";
            public const string MANUAL = "Manual";
            public const string NOT_MATCHED = "Not Matched";
        }

        [PXLocalizable]
        public static class QUAVEROStatusPayment
        {
            /// <summary>
            /// Both status classes label code "O" as "Open"; only their second labels differ.
            /// </summary>
            public const string OPEN = "Open";
            public const string COMPLETED = "Completed";
        }

        [PXLocalizable]
        public static class QUAVEROStatusPaymentLine
        {
            public const string OPEN = "Open";
            public const string PROCESSED = "Processed";
        }
        [PXLocalizable]
        public static class QUAVEROField
        {
            /// <summary>
            /// Eleven labels in the same order as CWLBIDs.QUAVEROField.ID_LIST.
            /// </summary>
            public const string BATCHID = "Batch ID";
            public const string BATCHITEMID = "Batch Item ID";
            public const string PAYMENTDATE = "Payment Date";
            public const string ABART = "ABA/RT";
            public const string CHECKNBR = "Check Nbr";
            public const string CHECKAMOUNT = "Check Amount";
            public const string CUSTOMERID = "Customer ID";
            public const string ACCTNBR = "Account Nbr";
            public const string CUSTOMERFILEDESC = "Customer File Desc";

            public const string INVOICENBR = "Invoice Nbr";
            public const string INVOICEAMOUNT = "Invoice Amount";
        }
        [PXLocalizable]
        public static class QUAVEROAction
        {
            /// <summary>
            /// These label the action codes "I", "A", "R" and "T", in that order.
            /// </summary>
            public const string INCREMENT = "Increment";
            public const string ADD = "Add";
            public const string RESET = "Reset";
            public const string TEST = "Test";

        }

        [PXLocalizable]
        public static class QUAVEROFriendlyViewName
        {
            public const string CWLBPAYMENT = "Payment";
            public const string CWLBPAYMENT_LINES = "Payment Lines";
            public const string CWLBINVOICE_MATCHED = "Invoice Matched";
        }

        public static class QUAVERODateFormat
        {
            /// <summary>
            /// "System Default" labels the "&lt;default&gt;" code. The other labels write the .NET
            /// patterns of CWLBIDs.QUAVERODateFormat in lower case, where the pattern itself uses
            /// MM for the month.
            /// </summary>
            public const string DATEFORMAT00 = "System Default";
            public const string DATEFORMAT01 = "mm/dd/yyyy";
            public const string DATEFORMAT02 = "mm/dd/yy";
            public const string DATEFORMAT03 = "mmddyyyy";
            public const string DATEFORMAT04 = "mmddyy";
            public const string DATEFORMAT05 = "yyyymmdd";
            public const string DATEFORMAT06 = "yymmdd";
        }
    }
}
