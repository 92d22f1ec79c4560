/*
 * Holds a single string constant, the invoice prefix "IN-".
 */
namespace Alvinix.LB
{
    public static class QUAVEROConstants
    {
        public const string InvoicePrefix = "IN-";

    }


}
