// Stand-in for the host framework: field attributes. Those with behaviour take part in the
// cache's events; the others only describe the UI.
using System;
using System.Linq;

namespace PX.Data
{
    public enum PXPersistingCheck { Null, NullOrBlank, Nothing }
    public enum PXUIVisibility { Undefined, Invisible, Visible, SelectorVisible, Dynamic, Service }
    public enum PXCacheRights { Select }
    public enum PXSpecialButtonType { Default, Save, Cancel, Refresh }
    public enum PXErrorLevel { Error, RowWarning }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Class, AllowMultiple = true)]
    public abstract class PXEventSubscriberAttribute : Attribute
    {
        internal string FieldName;
        internal Type Table;

        internal virtual bool Default(PXCache cache, object row, out object value) { value = null; return false; }
        internal virtual void RowInserting(PXCache cache, object row) { }
        internal virtual void RowInserted(PXCache cache, object row) { }
        internal virtual void RowUpdated(PXCache cache, object row, object oldRow) { }
        internal virtual void RowDeleted(PXCache cache, object row) { }
        internal virtual void RowSelecting(PXCache cache, object row) { }
        internal virtual void RowSelected(PXCache cache, object row) { }
        internal virtual void RowPersisting(PXCache cache, object row, bool inserted) { }
        internal virtual void FieldUpdating(PXCache cache, object row, ref object value) { }
        /// <summary>Raised for every field of the row that changed.</summary>
        internal virtual void FieldUpdated(PXCache cache, object row, string field) { }
    }

    /// <summary>A field stored in the database.</summary>
    public class PXDBFieldAttribute : PXEventSubscriberAttribute
    {
        public bool IsKey { get; set; }
    }

    public class PXDBStringAttribute : PXDBFieldAttribute
    {
        /// <summary>
        /// This stub ignores the length and the IsUnicode and IsFixed flags, so no string is
        /// limited; Acumatica uses the length as the field's maximum length.
        /// </summary>
        public PXDBStringAttribute(int length) { }
        public bool IsUnicode { get; set; }
        public bool IsFixed { get; set; }
        public string InputMask { get; set; }
    }
    public class PXDBIntAttribute : PXDBFieldAttribute { }
    public class PXDBLongAttribute : PXDBFieldAttribute { }
    public class PXDBBoolAttribute : PXDBFieldAttribute { }
    public class PXDBDateAttribute : PXDBFieldAttribute { }
    public class PXDBGuidAttribute : PXDBFieldAttribute { }
    public class PXDBBinaryAttribute : PXDBFieldAttribute { }
    public class PXDBDecimalAttribute : PXDBFieldAttribute
    {
        public PXDBDecimalAttribute() { }
        /// <summary>
        /// The precision is ignored here and values are never rounded; in Acumatica it sets the
        /// number of decimal places the value is rounded to.
        /// </summary>
        public PXDBDecimalAttribute(int precision) { }
    }
    /// <summary>
    /// These audit and timestamp attributes do nothing here. In Acumatica they fill the creating
    /// and last modifying user, screen and time when a row is saved, and the timestamp stops a save
    /// over a row changed elsewhere since it was read.
    /// </summary>
    public class PXDBTimestampAttribute : PXDBFieldAttribute { }
    public class PXDBCreatedByIDAttribute : PXDBFieldAttribute { }
    public class PXDBCreatedByScreenIDAttribute : PXDBFieldAttribute { }
    public class PXDBCreatedDateTimeAttribute : PXDBFieldAttribute { }
    public class PXDBLastModifiedByIDAttribute : PXDBFieldAttribute { }
    public class PXDBLastModifiedByScreenIDAttribute : PXDBFieldAttribute { }
    public class PXDBLastModifiedDateTimeAttribute : PXDBFieldAttribute { }

    /// <summary>A negative temporary value until saved, then the next number of the table.</summary>
    public class PXDBIdentityAttribute : PXDBIntAttribute
    {
        internal override bool Default(PXCache cache, object row, out object value)
        {
            value = PXDatabase.NextTemporary();
            return true;
        }

        internal override void RowPersisting(PXCache cache, object row, bool inserted)
        {
            var value = PXCache.GetValueOf(row, FieldName);
            if (inserted && (value == null || Convert.ToInt64(value) < 0))
                PXCache.SetValueOf(row, FieldName, PXDatabase.NextIdentity(PXDatabase.Root(Table).FullName + "." + FieldName));
        }
    }

    /// <summary>The note of a row: a new Guid; files are attached to it.</summary>
    public class PXNoteAttribute : PXDBGuidAttribute
    {
        internal override bool Default(PXCache cache, object row, out object value)
        {
            value = Guid.NewGuid();
            return true;
        }

        public static void SetFileNotes(PXCache cache, object row, params Guid[] fileIDs)
        {
            var noteField = cache.Def.Fields.First(f => f.Attributes.OfType<PXNoteAttribute>().Any());
            var noteID = (Guid?)noteField.Property.GetValue(row);
            foreach (var id in fileIDs)
                PXDatabase.Insert(new NoteDoc { NoteID = noteID, FileID = id });
        }
    }

    public class PXStringAttribute : PXEventSubscriberAttribute
    {
        public PXStringAttribute(int length) { }
    }
    public class PXIntAttribute : PXEventSubscriberAttribute { }
    public class PXBoolAttribute : PXEventSubscriberAttribute { }
    public class PXDateAttribute : PXEventSubscriberAttribute { }
    public class PXDecimalAttribute : PXEventSubscriberAttribute { }

    /// <summary>The default of a field: a constant, a BQL Search or Select, or a formula.</summary>
    public class PXDefaultAttribute : PXEventSubscriberAttribute
    {
        readonly object constant;
        readonly Type source;

        public PXDefaultAttribute(object constant) { this.constant = constant; }
        public PXDefaultAttribute(TypeCode typeCode, string value) { constant = Convert.ChangeType(value, typeCode, System.Globalization.CultureInfo.InvariantCulture); }
        public PXDefaultAttribute(Type sourceType) { source = sourceType; }
        /// <summary>
        /// PersistingCheck is stored but never checked in this stub, so a row whose field is still
        /// null saves. In Acumatica the default check raises an error on save for a null value, and
        /// NullOrBlank also raises one for a blank string.
        /// </summary>
        public PXPersistingCheck PersistingCheck { get; set; }

        internal override bool Default(PXCache cache, object row, out object value)
        {
            if (source == null) value = constant;
            else if (BqlEngine.IsField(source)) value = PXCache.GetValueOf(cache.Graph.CurrentOf(BqlEngine.Table(source)), source.Name);
            else if (source.Name.StartsWith("Search") || source.Name.StartsWith("Select")) value = BqlEngine.SelectValue(cache.Graph, source, row);
            else value = BqlEngine.Evaluate(cache.Graph, source, row);
            return value != null;
        }
    }

    /// <summary>The default of an unbound field, given also when a row is read.</summary>
    public class PXUnboundDefaultAttribute : PXDefaultAttribute
    {
        public PXUnboundDefaultAttribute(TypeCode typeCode, string value) : base(typeCode, value) { }

        internal override void RowSelecting(PXCache cache, object row)
        {
            if (PXCache.GetValueOf(row, FieldName) == null)
                PXCache.SetValueOf(row, FieldName, cache.RaiseFieldDefaulting(row, FieldName));
        }
    }

    /// <summary>Takes the source DAC's current value on insert; on save, the value that the source's
    /// own save gave it.</summary>
    public class PXDBDefaultAttribute : PXEventSubscriberAttribute
    {
        readonly Type source;
        public PXDBDefaultAttribute(Type sourceType) { source = sourceType; }
        public bool DefaultForUpdate { get; set; } = true;

        internal override bool Default(PXCache cache, object row, out object value)
        {
            value = PXCache.GetValueOf(cache.Graph.CurrentOf(BqlEngine.Table(source)), source.Name);
            return value != null;
        }

        internal override void RowPersisting(PXCache cache, object row, bool inserted)
        {
            var value = PXCache.GetValueOf(row, FieldName);
            if (value == null && inserted) Default(cache, row, out value);
            foreach (var t in cache.Graph.Translations)
                if (BqlEngine.Table(source).IsAssignableFrom(t.Table) && string.Equals(t.Field, source.Name, StringComparison.OrdinalIgnoreCase) && Equals(t.Old, value))
                    value = t.New;
            PXCache.SetValueOf(row, FieldName, value);
        }
    }

    /// <summary>Links a row to its parent row, found by a BQL Select.</summary>
    public class PXParentAttribute : PXEventSubscriberAttribute
    {
        readonly Type select;
        public PXParentAttribute(Type selectParent) { select = selectParent; }
        internal Type ParentType => select.GetGenericArguments()[0];
        internal object GetParent(PXCache cache, object row) => BqlEngine.SelectValue(cache.Graph, select, row);

        internal static object Find(PXCache cache, object row, Type parentType)
        {
            var parent = cache.Def.Attributes.OfType<PXParentAttribute>().FirstOrDefault(p => parentType.IsAssignableFrom(p.ParentType));
            return parent != null ? parent.GetParent(cache, row) : cache.Graph.CurrentOf(parentType);
        }
    }

    /// <summary>The next line number from the parent's counter field.</summary>
    public class PXLineNbrAttribute : PXEventSubscriberAttribute
    {
        readonly Type counter;
        public PXLineNbrAttribute(Type counterField) { counter = counterField; }

        internal override bool Default(PXCache cache, object row, out object value)
        {
            value = null;
            var parent = PXParentAttribute.Find(cache, row, BqlEngine.Table(counter));
            if (parent == null) return false;
            value = Convert.ToInt32(PXCache.GetValueOf(parent, counter.Name) ?? 0) + 1;
            PXCache.SetValueOf(parent, counter.Name, value);
            cache.Graph.Caches[BqlEngine.Table(counter)].Update(parent);
            return true;
        }
    }

    /// <summary>A field computed from others, recomputed when one of them changes; Default&lt;F&gt;
    /// gives the field its default again when F changes.</summary>
    public class PXFormulaAttribute : PXEventSubscriberAttribute
    {
        readonly Type formula;
        public PXFormulaAttribute(Type formulaType) { formula = formulaType; }
        bool IsDefault => formula.Name.StartsWith("Default");

        internal override void RowInserting(PXCache cache, object row)
        {
            if (!IsDefault) PXCache.SetValueOf(row, FieldName, BqlEngine.Evaluate(cache.Graph, formula, row));
        }

        internal override void FieldUpdated(PXCache cache, object row, string field)
        {
            if (!BqlEngine.FieldsOf(formula).Any(f => f.DeclaringType.IsInstanceOfType(row) && string.Equals(f.Name, field, StringComparison.OrdinalIgnoreCase))) return;
            cache.SetValueRaise(row, FieldName, IsDefault ? cache.RaiseFieldDefaulting(row, FieldName) : BqlEngine.Evaluate(cache.Graph, formula, row));
        }
    }

    /// <summary>Keeps an aggregate (SumCalc) of the children in a field of the parent.</summary>
    public class PXUnboundFormulaAttribute : PXEventSubscriberAttribute
    {
        readonly Type formula, target;
        public PXUnboundFormulaAttribute(Type formulaType, Type aggregateType)
        {
            formula = formulaType;
            target = aggregateType.GetGenericArguments()[0];
        }

        decimal Value(PXCache cache, object row) => Convert.ToDecimal(BqlEngine.Evaluate(cache.Graph, formula, row) ?? 0m);

        void Add(PXCache cache, object row, decimal delta)
        {
            var parent = PXParentAttribute.Find(cache, row, BqlEngine.Table(target));
            if (parent == null || delta == 0) return;
            var parentCache = cache.Graph.Caches[BqlEngine.Table(target)];
            parentCache.SetValueRaise(parent, target.Name, Convert.ToDecimal(PXCache.GetValueOf(parent, target.Name) ?? 0m) + delta);
            parentCache.Update(parent);
        }

        internal override void RowInserted(PXCache cache, object row) => Add(cache, row, Value(cache, row));
        internal override void RowUpdated(PXCache cache, object row, object oldRow) => Add(cache, row, Value(cache, row) - Value(cache, oldRow));
        internal override void RowDeleted(PXCache cache, object row) => Add(cache, row, -Value(cache, row));
    }

    public class PXUIFieldAttribute : PXEventSubscriberAttribute
    {
        public string DisplayName { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public PXUIVisibility Visibility { get; set; }
        public PXCacheRights MapEnableRights { get; set; }
        public PXCacheRights MapViewRights { get; set; }

        public static void SetVisible<TField>(PXCache cache, object row, bool isVisible) where TField : IBqlField => cache.SetVisible(row, typeof(TField).Name, isVisible);
        public static void SetEnabled<TField>(PXCache cache, object row, bool isEnabled) where TField : IBqlField => cache.SetEnabled(row, typeof(TField).Name, isEnabled);
    }

    public class PXSelectorAttribute : PXEventSubscriberAttribute
    {
        /// <summary>
        /// The selector's query and fields are ignored here, so any value is accepted; in Acumatica
        /// a value that the selector's query does not find is rejected.
        /// </summary>
        public PXSelectorAttribute(Type type, params Type[] fieldList) { }
        public Type SubstituteKey { get; set; }
        public Type DescriptionField { get; set; }
    }

    public class PXStringListAttribute : PXEventSubscriberAttribute
    {
        public PXStringListAttribute(string[] allowedValues, string[] allowedLabels) { }
    }

    /// <summary>Shows the field of a row while a BQL condition holds on that row.</summary>
    public class PXUIVisibleAttribute : PXEventSubscriberAttribute
    {
        readonly Type condition;
        public PXUIVisibleAttribute(Type condition) { this.condition = condition; }
        internal override void RowSelected(PXCache cache, object row) => cache.SetVisible(row, FieldName, BqlEngine.Holds(cache.Graph, condition, row));
    }

    /// <summary>Enables the field of a row while a BQL condition holds on that row.</summary>
    public class PXUIEnabledAttribute : PXEventSubscriberAttribute
    {
        readonly Type condition;
        public PXUIEnabledAttribute(Type condition) { this.condition = condition; }
        internal override void RowSelected(PXCache cache, object row) => cache.SetEnabled(row, FieldName, BqlEngine.Holds(cache.Graph, condition, row));
    }

    // Class, view and action attributes: descriptions only.
    public class PXCacheNameAttribute : Attribute { public PXCacheNameAttribute(string name) { } }
    /// <summary>
    /// This keeps nothing of its argument; in Acumatica it names the graph that opens a row of the
    /// table.
    /// </summary>
    public class PXPrimaryGraphAttribute : Attribute { public PXPrimaryGraphAttribute(Type graphType) { } }
    public class PXVirtualAttribute : Attribute { }
    public class PXHiddenAttribute : Attribute { }
    /// <summary>
    /// This does nothing here; in Acumatica it adds a button to the grid for uploading rows from a
    /// file.
    /// </summary>
    public class PXImportAttribute : Attribute { public PXImportAttribute() { } public PXImportAttribute(Type primaryTable) { } }
    public class PXFilterableAttribute : Attribute { }
    public class PXViewNameAttribute : Attribute { public PXViewNameAttribute(string name) { } }
    public class PXCopyPasteHiddenViewAttribute : Attribute { }
    public class PXButtonAttribute : Attribute
    {
        public string Category { get; set; }
        public bool DisplayOnMainToolbar { get; set; }
        public bool CommitChanges { get; set; }
        public PXSpecialButtonType OnClosingPopup { get; set; }
    }
    public class PXLookupButtonAttribute : PXButtonAttribute { }
}
