// Stand-in for the host framework: the row caches of a graph, with the field and row events that
// their attributes and the graph's handlers take part in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PX.Data
{
    public enum PXEntryStatus { Notchanged, Updated, Inserted, Deleted, InsertedDeleted, Held }

    /// <summary>What the UI shows of a field: whether it is visible and enabled, its error.</summary>
    public class PXFieldState
    {
        public bool Visible { get; internal set; }
        public bool Enabled { get; internal set; }
        public string Error { get; internal set; }
    }

    internal class PXFieldDef
    {
        public string Name;
        public PropertyInfo Property;
        public List<PXEventSubscriberAttribute> Attributes;
        public bool IsKey, IsBound;
    }

    internal class PXDacDef
    {
        public Type Type;
        public List<PXFieldDef> Fields;
        public List<PXFieldDef> Keys;
        public bool Persistable;
        public IEnumerable<PXEventSubscriberAttribute> Attributes => Fields.SelectMany(f => f.Attributes);
        public PXFieldDef Field(string name) => Fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    public class PXCache
    {
        internal class Entry
        {
            public object Row;
            public PXEntryStatus Status;
            public long? DbId;
            public object Snapshot;
        }

        static readonly Dictionary<Type, PXDacDef> infos = new Dictionary<Type, PXDacDef>();
        static readonly object NoRow = new object();

        internal static PXDacDef Info(Type type)
        {
            lock (infos)
            {
                if (infos.TryGetValue(type, out var def)) return def;
                def = new PXDacDef { Type = type, Fields = new List<PXFieldDef>() };
                foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
                {
                    var attrs = Attribute.GetCustomAttributes(p, typeof(PXEventSubscriberAttribute), false).Cast<PXEventSubscriberAttribute>().ToList();
                    foreach (var a in attrs) { a.FieldName = p.Name; a.Table = type; }
                    def.Fields.Add(new PXFieldDef
                    {
                        Name = p.Name, Property = p, Attributes = attrs,
                        IsBound = attrs.OfType<PXDBFieldAttribute>().Any(),
                        IsKey = attrs.OfType<PXDBFieldAttribute>().Any(a => a.IsKey),
                    });
                }
                def.Keys = def.Fields.Where(f => f.IsKey).ToList();
                def.Persistable = def.Fields.Any(f => f.IsBound) && !type.IsDefined(typeof(PXVirtualAttribute), true);
                infos[type] = def;
                return def;
            }
        }

        internal static object GetValueOf(object row, string field) =>
            row == null ? null : Info(row.GetType()).Field(field)?.Property.GetValue(row);

        internal static void SetValueOf(object row, string field, object value)
        {
            var f = Info(row.GetType()).Field(field) ?? throw new PXException("Field {0} is not found in {1}.", field, row.GetType().Name);
            f.Property.SetValue(row, ConvertTo(value, f.Property.PropertyType));
        }

        internal static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        internal static object Copy(object row, bool boundOnly = false)
        {
            if (row == null) return null;
            var copy = Activator.CreateInstance(row.GetType());
            foreach (var f in Info(row.GetType()).Fields.Where(f => !boundOnly || f.IsBound))
                f.Property.SetValue(copy, f.Property.GetValue(row));
            return copy;
        }

        internal readonly List<Entry> Entries = new List<Entry>();
        readonly Dictionary<object, Dictionary<string, PXFieldState>> ui = new Dictionary<object, Dictionary<string, PXFieldState>>(new ReferenceComparer());
        internal readonly PXDacDef Def;

        protected PXCache(PXGraph graph, Type itemType)
        {
            Graph = graph;
            ItemType = itemType;
            Def = Info(itemType);
        }

        public PXGraph Graph { get; }
        public Type ItemType { get; }
        public object Current { get; set; }
        public bool ForceExceptionHandling { get; set; }

        public IEnumerable Updated => Entries.Where(e => e.Status == PXEntryStatus.Updated).Select(e => e.Row).ToList();
        public bool IsDirty => Def.Persistable && Entries.Any(e => e.Status != PXEntryStatus.Notchanged);

        public object CreateInstance() => Activator.CreateInstance(ItemType);
        public object CreateCopy(object row) => Copy(row);

        public object GetValue(object row, string field) => GetValueOf(row, field);
        public void SetValue(object row, string field, object value) => SetValueOf(row, field, value);
        public void SetValue<TField>(object row, object value) where TField : IBqlField => SetValueOf(row, typeof(TField).Name, value);

        public void SetStatus(object row, PXEntryStatus status)
        {
            var e = Locate(row);
            if (e == null) Entries.Add(e = new Entry { Row = row, Snapshot = Copy(row) });
            e.Status = status;
        }

        public void Clear()
        {
            Entries.Clear();
            ui.Clear();
            Current = null;
        }

        /// <summary>
        /// This has an empty body in this stub, so it does nothing. In the framework, it clears the
        /// cached results of queries on this cache.
        /// </summary>
        public void ClearQueryCache() { }

        internal Entry Locate(object row)
        {
            var e = Entries.FirstOrDefault(x => ReferenceEquals(x.Row, row));
            if (e != null || row == null) return e;
            if (Def.Keys.Count == 0) return Entries.FirstOrDefault(x => x.Status != PXEntryStatus.Deleted);
            return Entries.FirstOrDefault(x => SameKeys(x.Row, row));
        }

        bool SameKeys(object a, object b) =>
            ItemType.IsInstanceOfType(a) && ItemType.IsInstanceOfType(b) &&
            Def.Keys.All(k => k.Property.GetValue(a) == null ? k.Property.GetValue(b) == null : BqlEngine.Compare(k.Property.GetValue(a), k.Property.GetValue(b), "Equal"));

        /// <summary>Rows of the database that are not in the cache yet enter it and raise RowSelecting.</summary>
        internal List<object> MergedRows()
        {
            var added = new List<Entry>();
            foreach (var db in PXDatabase.Rows(ItemType))
            {
                if (Entries.Any(e => e.DbId == db.Id || (Def.Keys.Count > 0 && SameKeys(e.Row, db.Data)))) continue;
                var e = new Entry { Row = Copy(db.Data), DbId = db.Id, Status = PXEntryStatus.Notchanged };
                Entries.Add(e);
                added.Add(e);
            }
            foreach (var e in added)
            {
                Graph.Raise("RowSelecting", this, null, e.Row);
                foreach (var a in Def.Attributes) a.RowSelecting(this, e.Row);
                e.Snapshot = Copy(e.Row);
            }
            return Entries.Where(e => e.Status != PXEntryStatus.Deleted && e.Status != PXEntryStatus.InsertedDeleted).Select(e => e.Row).ToList();
        }

        Entry LoadFromDb(object row)
        {
            var db = PXDatabase.Rows(ItemType).FirstOrDefault(d => Def.Keys.Count == 0 || SameKeys(d.Data, row));
            if (db == null || Entries.Any(e => e.DbId == db.Id)) return null;
            MergedRows();
            return Entries.FirstOrDefault(e => e.DbId == db.Id);
        }

        internal object RaiseFieldDefaulting(object row, string field)
        {
            var args = Graph.Raise("FieldDefaulting", this, field, row);
            if (args.NewValue != null || args.Cancel) return args.NewValue;
            foreach (var a in Def.Field(field).Attributes)
                if (a.Default(this, row, out object value)) return value;
            return null;
        }

        public object Insert() => Insert(CreateInstance());

        public object Insert(object row)
        {
            foreach (var f in Def.Fields)
                if (f.Property.GetValue(row) == null)
                {
                    var value = RaiseFieldDefaulting(row, f.Name);
                    if (value != null) f.Property.SetValue(row, ConvertTo(value, f.Property.PropertyType));
                }
            if (Graph.Raise("RowInserting", this, null, row).Cancel) return null;
            if (Def.Keys.Count > 0 && (Entries.Any(x => x.Status != PXEntryStatus.Deleted && x.Status != PXEntryStatus.InsertedDeleted && SameKeys(x.Row, row)) || LoadFromDb(row) != null)) return null;
            foreach (var a in Def.Attributes) a.RowInserting(this, row);
            var e = new Entry { Row = row, Status = PXEntryStatus.Inserted, Snapshot = Copy(row) };
            Entries.Add(e);
            Current = row;
            foreach (var a in Def.Attributes) a.RowInserted(this, row);
            Graph.Raise("RowInserted", this, null, row);
            e.Snapshot = Copy(row);
            return row;
        }

        public object Update(object row) => Update(row, false);

        internal object Update(object row, bool externalCall)
        {
            var e = Locate(row) ?? LoadFromDb(row);
            if (e == null) return Insert(row);
            var oldRow = Copy(e.Snapshot);
            if (!ReferenceEquals(row, e.Row))
                foreach (var f in Def.Fields) f.Property.SetValue(e.Row, f.Property.GetValue(row));
            foreach (var f in Def.Fields)
            {
                var value = f.Property.GetValue(e.Row);
                var old = f.Property.GetValue(e.Snapshot);
                if (Equals(value, old) || value is byte[]) continue;
                f.Property.SetValue(e.Snapshot, value);
                RaiseFieldUpdated(e.Row, f.Name, externalCall);
            }
            if (e.Status == PXEntryStatus.Notchanged || e.Status == PXEntryStatus.Held) e.Status = PXEntryStatus.Updated;
            foreach (var a in Def.Attributes) a.RowUpdated(this, e.Row, oldRow);
            Graph.Raise("RowUpdated", this, null, e.Row, oldRow, externalCall);
            e.Snapshot = Copy(e.Row);
            Current = e.Row;
            return e.Row;
        }

        public object Delete(object row)
        {
            var e = Locate(row) ?? LoadFromDb(row);
            if (e == null) return null;
            var children = (from child in Graph.Caches.All.ToList()
                            from parent in child.Def.Attributes.OfType<PXParentAttribute>().Where(p => p.ParentType.IsInstanceOfType(e.Row))
                            from r in child.MergedRows().Where(r => ReferenceEquals(parent.GetParent(child, r), e.Row))
                            select (child, r)).ToList();
            if (e.Status == PXEntryStatus.Inserted) Entries.Remove(e);
            else e.Status = PXEntryStatus.Deleted;
            if (ReferenceEquals(Current, e.Row)) Current = null;
            foreach (var a in Def.Attributes) a.RowDeleted(this, e.Row);
            foreach (var (child, r) in children) child.Delete(r);
            return e.Row;
        }

        internal void RaiseFieldUpdated(object row, string field, bool externalCall)
        {
            foreach (var a in Def.Attributes) a.FieldUpdated(this, row, field);
            Graph.Raise("FieldUpdated", this, field, row, null, externalCall);
        }

        /// <summary>Sets a value and raises FieldUpdated, as formulas and roll-ups do.</summary>
        internal void SetValueRaise(object row, string field, object value)
        {
            field = Def.Field(field).Name;
            var old = GetValueOf(row, field);
            SetValueOf(row, field, value);
            var e = Entries.FirstOrDefault(x => ReferenceEquals(x.Row, row));
            if (e != null) SetValueOf(e.Snapshot, field, GetValueOf(row, field));
            if (!Equals(old, GetValueOf(row, field))) RaiseFieldUpdated(row, field, false);
        }

        public void SetValueExt<TField>(object row, object value) where TField : IBqlField => SetValueExt(row, typeof(TField).Name, value, false);

        internal bool SetValueExt(object row, string field, object value, bool externalCall)
        {
            var name = Def.Field(field).Name;
            foreach (var a in Def.Field(name).Attributes) a.FieldUpdating(this, row, ref value);
            var verifying = Graph.Raise("FieldVerifying", this, name, row, null, externalCall, value);
            if (verifying.Cancel) return false;
            SetValueRaise(row, name, verifying.NewValue);
            return true;
        }

        // UI state: visibility, enabled state and errors per row and field.
        PXFieldState UI(object row, string field)
        {
            row = row == null ? null : Locate(row)?.Row ?? row;
            if (!ui.TryGetValue(row ?? NoRow, out var fields)) ui[row ?? NoRow] = fields = new Dictionary<string, PXFieldState>(StringComparer.OrdinalIgnoreCase);
            if (!fields.TryGetValue(field, out var state))
            {
                var attr = Def.Field(field)?.Attributes.OfType<PXUIFieldAttribute>().FirstOrDefault();
                var common = row == null ? null : UI(null, field);
                fields[field] = state = new PXFieldState
                {
                    Visible = common?.Visible ?? attr?.Visible ?? true,
                    Enabled = common?.Enabled ?? attr?.Enabled ?? true,
                };
            }
            return state;
        }

        internal void SetVisible(object row, string field, bool visible) => UI(row, field).Visible = visible;
        internal void SetEnabled(object row, string field, bool enabled) => UI(row, field).Enabled = enabled;

        public bool RaiseExceptionHandling<TField>(object row, object newValue, Exception exception) where TField : IBqlField
        {
            UI(row, typeof(TField).Name).Error = exception?.Message;
            return false;
        }

        // The host's part: what the UI does.

        /// <summary>The host's part: the field's state as the UI shows it.</summary>
        public PXFieldState GetStateExt<TField>(object row) where TField : IBqlField
        {
            var s = UI(row, typeof(TField).Name);
            return new PXFieldState { Visible = s.Visible, Enabled = s.Enabled, Error = s.Error };
        }

        /// <summary>The host's part: the UI shows a row.</summary>
        public void RaiseRowSelected(object row)
        {
            if (row != null)
                foreach (var a in Def.Attributes) a.RowSelected(this, row);
            Graph.Raise("RowSelected", this, null, row);
        }

        /// <summary>The host's part: the user edits a field of a row in the UI.</summary>
        public object UpdateFromUI<TField>(object row, object value) where TField : IBqlField
        {
            var copy = Copy(row);
            try
            {
                if (!SetValueExt(copy, typeof(TField).Name, value, true)) return row;
            }
            catch (PXSetPropertyException ex)
            {
                UI(row, typeof(TField).Name).Error = ex.Message;
                return row;
            }
            return Update(copy, true);
        }

        // Saving

        internal List<object> PersistInsertedUpdated()
        {
            var persisted = new List<object>();
            foreach (var e in Entries.Where(x => x.Status == PXEntryStatus.Inserted || x.Status == PXEntryStatus.Updated).ToList())
            {
                bool inserted = e.Status == PXEntryStatus.Inserted;
                var before = Copy(e.Row);
                if (Graph.Raise("RowPersisting", this, null, e.Row).Cancel) continue;
                foreach (var a in Def.Attributes) a.RowPersisting(this, e.Row, inserted);
                foreach (var f in Def.Fields)
                    if (!Equals(f.Property.GetValue(before), f.Property.GetValue(e.Row)))
                        Graph.Translations.Add((ItemType, f.Name, f.Property.GetValue(before), f.Property.GetValue(e.Row)));
                if (e.DbId == null || !PXDatabase.Update(e.DbId.Value, Copy(e.Row, true)))
                    e.DbId = PXDatabase.Insert(Copy(e.Row, true));
                persisted.Add(e.Row);
            }
            return persisted;
        }

        internal void PersistDeleted()
        {
            foreach (var e in Entries.Where(x => x.Status == PXEntryStatus.Deleted && x.DbId != null))
                PXDatabase.Delete(e.DbId.Value);
        }

        internal void Persisted()
        {
            Entries.RemoveAll(e => e.Status == PXEntryStatus.Deleted);
            foreach (var e in Entries)
            {
                e.Status = PXEntryStatus.Notchanged;
                e.Snapshot = Copy(e.Row);
            }
        }

        class ReferenceComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object o) => RuntimeHelpers.GetHashCode(o);
        }
    }

    public class PXCache<TNode> : PXCache where TNode : class, IBqlTable, new()
    {
        public PXCache(PXGraph graph) : base(graph, typeof(TNode)) { }
        public static TNode CreateCopy(TNode row) => (TNode)Copy(row);
    }
}
