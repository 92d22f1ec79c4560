// Stand-in for the host application: its field attributes with behaviour (numbering, customer,
// currency) and the open-period switch.
using System;
using System.Linq;
using PX.Data;

namespace PX.Objects.CS
{
    /// <summary>The numbering's new symbol on insert, the next number of its sequence when saved.</summary>
    public class AutoNumberAttribute : PXEventSubscriberAttribute
    {
        readonly Type numberingSearch;
        /// <summary>
        /// The date field is ignored in this stub, which picks the sequence by today's date; in
        /// Acumatica the row's date field chooses the sequence by its start date.
        /// </summary>
        public AutoNumberAttribute(Type setupField, Type dateField) { numberingSearch = setupField; }

        string NumberingID(PXCache cache) => (string)BqlEngine.SelectValue(cache.Graph, numberingSearch, null);

        Numbering Numbering(PXCache cache)
        {
            var id = NumberingID(cache);
            if (string.IsNullOrEmpty(id)) throw new PXException("The numbering sequence is not set up.");
            return PXSelect<Numbering, Where<Numbering.numberingID, Equal<Required<Numbering.numberingID>>>>.Select(cache.Graph, id)
                ?? throw new PXException("The numbering sequence {0} cannot be found.", id);
        }

        internal override bool Default(PXCache cache, object row, out object value)
        {
            value = Numbering(cache).NewSymbol;
            return true;
        }

        internal override void RowPersisting(PXCache cache, object row, bool inserted)
        {
            var value = PXCache.GetValueOf(row, FieldName);
            if (!inserted || (value != null && string.IsNullOrEmpty(NumberingID(cache)))) return;
            var numbering = Numbering(cache);
            if (!Equals(value, numbering.NewSymbol)) return;
            var sequence = PXDatabase.Rows(typeof(NumberingSequence))
                .Where(r => ((NumberingSequence)r.Data).NumberingID == numbering.NumberingID && ((NumberingSequence)r.Data).StartDate <= DateTime.Today)
                .OrderByDescending(r => ((NumberingSequence)r.Data).StartDate)
                .FirstOrDefault() ?? throw new PXException("The numbering sequence {0} has no number for today.", numbering.NumberingID);
            var seq = (NumberingSequence)sequence.Data;
            string last = seq.LastNbr;
            int digits = last.Length - last.TrimEnd("0123456789".ToCharArray()).Length;
            string next = last.Substring(0, last.Length - digits) + (long.Parse(last.Substring(last.Length - digits)) + (seq.NbrStep ?? 1)).ToString(new string('0', digits));
            if (next.Length != last.Length || string.CompareOrdinal(next, seq.EndNbr) > 0)
                throw new PXException("The numbering sequence {0} has run out of numbers.", numbering.NumberingID);
            seq.LastNbr = next;
            PXDatabase.Update(sequence.Id, seq);
            PXCache.SetValueOf(row, FieldName, next);
        }
    }
}

namespace PX.Objects.AR
{
    /// <summary>A customer, given by its code and stored as its BAccountID.</summary>
    public class CustomerActiveAttribute : PXDBIntAttribute
    {
        public PXUIVisibility Visibility { get; set; }
        public Type DescriptionField { get; set; }
        public bool Filterable { get; set; }

        internal override void FieldUpdating(PXCache cache, object row, ref object value)
        {
            // Any customer with the code is taken here, whatever its status; the Acumatica
            // attribute accepts only active customers.
            if (value is string code)
                value = ((Customer)PXSelect<Customer, Where<Customer.acctCD, Equal<Required<Customer.acctCD>>>>.Select(cache.Graph, code))?.BAccountID;
        }
    }
}

namespace PX.Objects.CM
{
    /// <summary>The currency info of a row: a new one, or its parent's.</summary>
    public class CurrencyInfoAttribute : PXEventSubscriberAttribute
    {
        readonly Type parentField;
        public CurrencyInfoAttribute() { }
        public CurrencyInfoAttribute(Type parentField) { this.parentField = parentField; }

        internal override bool Default(PXCache cache, object row, out object value)
        {
            value = parentField == null
                ? (object)(long)PXDatabase.NextIdentity("CurrencyInfo")
                : PXCache.GetValueOf(cache.Graph.CurrentOf(BqlEngine.Table(parentField)), parentField.Name);
            return value != null;
        }
    }

    /// <summary>An amount in the document's currency; its base field follows it at rate 1.</summary>
    public class PXDBCurrencyAttribute : PXDBDecimalAttribute
    {
        readonly Type baseField;
        /// <summary>
        /// The currency info field is ignored, so the base amount is a plain copy; Acumatica
        /// converts it by the rate in the row's currency info.
        /// </summary>
        public PXDBCurrencyAttribute(Type curyInfoID, Type baseField) { this.baseField = baseField; }
        internal override void RowInserted(PXCache cache, object row) => PXCurrencyAttribute.Follow(row, FieldName, baseField);
        internal override void FieldUpdated(PXCache cache, object row, string field)
        {
            if (field == FieldName) PXCurrencyAttribute.Follow(row, FieldName, baseField);
        }
    }

    public class PXCurrencyAttribute : PXDecimalAttribute
    {
        readonly Type baseField;
        public PXCurrencyAttribute(Type curyInfoID, Type baseField) { this.baseField = baseField; }
        internal override void RowInserted(PXCache cache, object row) => Follow(row, FieldName, baseField);
        internal override void FieldUpdated(PXCache cache, object row, string field)
        {
            if (field == FieldName) Follow(row, FieldName, baseField);
        }

        /// <summary>The base amount follows the currency amount at rate 1.</summary>
        internal static void Follow(object row, string curyField, Type baseField) =>
            PXCache.SetValueOf(row, baseField.Name, PXCache.GetValueOf(row, curyField));
    }

    public class PXDBBaseCuryAttribute : PXDBDecimalAttribute { }
    public class PXBaseCuryAttribute : PXDecimalAttribute { }
}

namespace PX.Objects.GL
{
    public class OpenPeriodAttribute : PXEventSubscriberAttribute
    {
        /// <summary>Periods are always open here.</summary>
        public static void SetThrowErrorExternal<TField>(PXCache cache, bool throwError) where TField : IBqlField { }
    }
}
