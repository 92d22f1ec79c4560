/*
 * Defines the codes the lockbox module stores for its list fields, and pairs each group with
 * display texts from QUAVEROMessages. In each nested class, ID_LIST holds the stored codes and
 * TX_LIST holds the texts at the same index, so the two arrays need the same length and order.
 * Both arrays are instance fields, not static ones, so a list attribute reads them from a new
 * instance, as the attributes in QUAVEROSchemaListField do. The parser compares schema values
 * against the layout and date format codes here.
 */
using Alvinix.LB.Common;
using PX.Common;
using PX.Data;
using PX.Objects.AP;
using PX.Objects.AR;

namespace Alvinix.LB
{
    public static class CWLBIDs
    {

        public class QUAVEROStatusPayment
        {

            public const string OPEN = "O";
            public const string COMPLETED = "C";

            public readonly string[] ID_LIST = {
                OPEN,
                COMPLETED
            };

            public readonly string[] TX_LIST = {
                 QUAVEROMessages.QUAVEROStatusPayment.OPEN,
                 QUAVEROMessages.QUAVEROStatusPayment.COMPLETED
            };
        }

        /// <summary>
        /// PROCESSED holds "C", the same letter as QUAVEROStatusPayment.COMPLETED. A stored "C"
        /// therefore reads as Processed on a line and as Completed on a payment.
        /// </summary>
        public class QUAVEROStatusPaymentLine
        {

            public const string OPEN = "O";
            public const string PROCESSED = "C";

            public readonly string[] ID_LIST = {
                OPEN,
                PROCESSED
            };

            public readonly string[] TX_LIST = {
                 QUAVEROMessages.QUAVEROStatusPaymentLine.OPEN,
                 QUAVEROMessages.QUAVEROStatusPaymentLine.PROCESSED
            };
        }

        /// <summary>
        /// NOT_MATCHED uses "X" rather than its initial letter, so any comparison must go through
        /// the constant.
        /// </summary>
        public class QUAVEROMatchType
        {

            public const string AUTO = "A";
            public const string MANUAL = "M";
            public const string NOT_MATCHED = "X";

            public readonly string[] ID_LIST = {
                AUTO,MANUAL,NOT_MATCHED
            };

            public readonly string[] TX_LIST = {
                 QUAVEROMessages.QUAVEROMatchType.AUTO,
                 QUAVEROMessages.QUAVEROMatchType.MANUAL,
                 QUAVEROMessages.QUAVEROMatchType.NOT_MATCHED
            };
        }

        public class QUAVERODataType
        {

            public const string STRING = "S";
            public const string DATE = "D";
            public const string NUMBER = "N";

            public readonly string[] ID_LIST = {
                STRING,
                DATE,
                NUMBER
            };

            public readonly string[] TX_LIST = {
                 QUAVEROMessages.QUAVERODataType.STRING,
                 QUAVEROMessages.QUAVERODataType.DATE,
                 QUAVEROMessages.QUAVERODataType.NUMBER
            };
        }
        /// <summary>
        /// QUAVEROParsing.parse tests Schema.LayoutType against DELIMITED when it reads the record
        /// type and against POSITIONAL when it splits the fields. Any other value therefore gets
        /// its record type by substring and its fields by delimiter.
        /// </summary>
        public class QUAVEROLayoutType
        {

            public const string POSITIONAL = "P";
            public const string DELIMITED = "D";

            public readonly string[] ID_LIST = {
                POSITIONAL,
                DELIMITED
            };

            public readonly string[] TX_LIST = {
                 QUAVEROMessages.QUAVEROLayoutType.POSITIONAL,
                 QUAVEROMessages.QUAVEROLayoutType.DELIMITED
            };
        }

        /// <summary>
        /// These codes are whole words rather than letters. Both arrays below hold eleven entries
        /// in matching order.
        /// </summary>
        public class QUAVEROField
        {

            public const string BATCHID = "BatchID";
            public const string BATCHITEMID = "BatchItemID";
            public const string PAYMENTDATE = "PaymentDate";
            public const string ABART = "ABART";
            public const string CHECKNBR = "CheckNbr";
            public const string CHECKAMOUNT = "CuryCheckAmount";
            public const string CUSTOMERID = "CustomerID";
            public const string ACCTNBR = "AcctNbr";
            public const string CUSTOMERFILEDESC = "CustomerFileDescription";
            public const string INVOICENBR = "InvoiceNbr";
            public const string INVOICEAMOUNT = "CuryInvoiceAmount";

            public readonly string[] ID_LIST = {
                BATCHID,
                BATCHITEMID,
                PAYMENTDATE,
                ABART,
                CHECKNBR,
                CHECKAMOUNT,
                CUSTOMERID,
                ACCTNBR,
                CUSTOMERFILEDESC,
                INVOICENBR,
                INVOICEAMOUNT
            };

            public readonly string[] TX_LIST = {
                 QUAVEROMessages.QUAVEROField.BATCHID,
                 QUAVEROMessages.QUAVEROField.BATCHITEMID,
                 QUAVEROMessages.QUAVEROField.PAYMENTDATE,
                 QUAVEROMessages.QUAVEROField.ABART,
                 QUAVEROMessages.QUAVEROField.CHECKNBR,
                 QUAVEROMessages.QUAVEROField.CHECKAMOUNT,
                 QUAVEROMessages.QUAVEROField.CUSTOMERID,
                 QUAVEROMessages.QUAVEROField.ACCTNBR,
                 QUAVEROMessages.QUAVEROField.CUSTOMERFILEDESC,
                 QUAVEROMessages.QUAVEROField.INVOICENBR,
                 QUAVEROMessages.QUAVEROField.INVOICEAMOUNT
};
        }

        /// <summary>
        /// QUAVEROSchemaActions_Action declares BQL constants with the same letters "I", "A", "R"
        /// and "T", so a change here must be made there too.
        /// </summary>
        public class QUAVEROAction
        {

            public const string INCREMENT = "I";
            public const string ADD = "A";
            public const string RESET = "R";
            public const string TEST = "T";

            public readonly string[] ID_LIST = {
                INCREMENT,
                ADD,
                RESET,
                TEST
            };

            public readonly string[] TX_LIST = {
                 QUAVEROMessages.QUAVEROAction.INCREMENT,
                 QUAVEROMessages.QUAVEROAction.ADD,
                 QUAVEROMessages.QUAVEROAction.RESET,
                 QUAVEROMessages.QUAVEROAction.TEST
            };
        }
        /// <summary>
        /// Every code except DATEFORMAT00 is a .NET custom date pattern that
        /// QUAVEROParsing.GetDateValue passes to DateTime.TryParseExact with the en-US culture.
        /// </summary>
        public class QUAVERODateFormat
        {
            /// <summary>
            /// The marker is not a pattern: GetDateValue checks for it and then parses with
            /// DateTime.TryParse in the current culture instead.
            /// </summary>
            public const string DATEFORMAT00 = "<default>";

            public const string DATEFORMAT01 = "MM/dd/yyyy";
            public const string DATEFORMAT02 = "MM/dd/yy";
            public const string DATEFORMAT03 = "MMddyyyy";
            public const string DATEFORMAT04 = "MMddyy";
            public const string DATEFORMAT05 = "yyyyMMdd";
            public const string DATEFORMAT06 = "yyMMdd";
            /// <summary>
            /// The seven codes match the seven BQL constants in QUAVEROSchemaFields_DateFormat,
            /// which repeat these strings as literals, so both places must change together.
            /// </summary>
            public readonly string[] ID_LIST = {
                DATEFORMAT00,
                DATEFORMAT01,
                DATEFORMAT02,
                DATEFORMAT03,
                DATEFORMAT04,
                DATEFORMAT05,
                DATEFORMAT06
            };

            /// <summary>
            /// Each label writes its pattern in lower case, for example mm/dd/yyyy for MM/dd/yyyy.
            /// Only the code, never the label, reaches the parser.
            /// </summary>
            public readonly string[] TX_LIST = {
                 QUAVEROMessages.QUAVERODateFormat.DATEFORMAT00,
                 QUAVEROMessages.QUAVERODateFormat.DATEFORMAT01,
                 QUAVEROMessages.QUAVERODateFormat.DATEFORMAT02,
                 QUAVEROMessages.QUAVERODateFormat.DATEFORMAT03,
                 QUAVEROMessages.QUAVERODateFormat.DATEFORMAT04,
                 QUAVEROMessages.QUAVERODateFormat.DATEFORMAT05,
                 QUAVEROMessages.QUAVERODateFormat.DATEFORMAT06
            };
        }

        /// <summary>
        /// Unlike the other classes, this one has no ID_LIST or TX_LIST, so no list attribute can
        /// be built from it.
        /// </summary>
        public class QUAVEROLockPaymentType
        {
            public const string PAYMENT_APPLICATION = "PPP";
            public const string PAYMENT = "PAY";
            public const string PREPAYMENT = "PRP";
        }

        /// <summary>
        /// The extension includes its leading dot. QUAVEROError.BAI_FILE_BAD_EXTENSION names txt as
        /// the required extension for BAI files.
        /// </summary>
        public class BAIExtension
        {
            public const string TXT = ".txt";
        }
    }
}
