// Stand-in for the host framework: graphs (screens) with their caches, views, actions, event
// handlers and extensions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace PX.Data
{
    public class PXGraph
    {
        struct Handler
        {
            public string Kind;
            public Type Table;
            public string Field;
            public object Target;
            public MethodInfo Method;
        }

        static readonly Dictionary<Type, List<Type>> extensionTypes = new Dictionary<Type, List<Type>>();
        readonly List<Handler> handlers = new List<Handler>();
        readonly List<object> extensions = new List<object>();
        internal readonly Dictionary<Type, Func<object>> CurrentProviders = new Dictionary<Type, Func<object>>();
        internal List<(Type Table, string Field, object Old, object New)> Translations = new List<(Type, string, object, object)>();

        /// <summary>
        /// This stub's constructor itself finds and attaches the graph's extensions, so a graph
        /// made with new gets them too; in Acumatica only PXGraph.CreateInstance applies
        /// extensions.
        /// </summary>
        public PXGraph()
        {
            Caches = new PXCacheCollection(this);
            Actions = new PXActionCollection(this);
            for (var t = GetType(); t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(PXGraph<,>))
                    Caches.Touch(PrimaryItemType = t.GetGenericArguments()[1]);
            foreach (var ext in ExtensionTypes(GetType()))
            {
                var active = ext.GetMethod("IsActive", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
                if (active != null && !(bool)active.Invoke(null, null)) continue;
                var instance = (PXGraphExtension)Activator.CreateInstance(ext);
                instance.SetBase(this);
                extensions.Add(instance);
            }
            foreach (var owner in new object[] { this }.Concat(extensions))
                Bind(owner);
        }

        static List<Type> ExtensionTypes(Type graph)
        {
            lock (extensionTypes)
            {
                if (extensionTypes.TryGetValue(graph, out var list)) return list;
                list = new List<Type>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); }
                    catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                    foreach (var t in types)
                        for (var b = t.BaseType; b != null && !t.IsAbstract; b = b.BaseType)
                            if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(PXGraphExtension<>) && b.GetGenericArguments()[0].IsAssignableFrom(graph))
                                list.Add(t);
                }
                return extensionTypes[graph] = list;
            }
        }

        static bool IsView(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(PXSelectBase<>)) return true;
            return false;
        }

        void Bind(object owner)
        {
            var type = owner.GetType();
            foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (IsView(f.FieldType))
                {
                    var view = Activator.CreateInstance(f.FieldType, this);
                    f.SetValue(owner, view);
                    Views[f.Name] = (PXView)f.FieldType.GetProperty("View").GetValue(view);
                }
                else if (typeof(PXAction).IsAssignableFrom(f.FieldType))
                {
                    var action = (PXAction)Activator.CreateInstance(f.FieldType, this, f.Name);
                    action.Owner = owner;
                    action.Handler = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                        .FirstOrDefault(m => string.Equals(m.Name, f.Name, StringComparison.OrdinalIgnoreCase) &&
                            (m.GetParameters().Length == 0 || (m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(PXAdapter))));
                    f.SetValue(owner, action);
                    Actions[f.Name] = action;
                }
            }
            foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Where(m => m.Name == "_" && m.GetParameters().Length == 1))
            {
                var p = m.GetParameters()[0].ParameterType;
                if (p.DeclaringType != typeof(Events) || !p.IsGenericType) continue;
                var args = p.GetGenericArguments();
                string kind = p.Name.Split('`')[0];
                bool fieldEvent = kind.StartsWith("Field");
                var field = fieldEvent ? args[args.Length - 1] : null;
                handlers.Add(new Handler
                {
                    Kind = kind, Method = m, Target = owner,
                    Table = fieldEvent && args.Length == 1 ? field.DeclaringType : args[0],
                    Field = field?.Name,
                });
            }
        }

        /// <summary>Runs the graph's handlers of an event; the typed arguments share one state.</summary>
        internal Events.Args Raise(string kind, PXCache cache, string field, object row, object oldRow = null, bool externalCall = false, object newValue = null)
        {
            var state = new Events.Args { Cache = cache, RowObject = row, OldRowObject = oldRow, ExternalCall = externalCall, NewValue = newValue };
            foreach (var h in handlers.Where(h => h.Kind == kind && h.Table.IsAssignableFrom(cache.ItemType) &&
                                                   (field == null || string.Equals(h.Field, field, StringComparison.OrdinalIgnoreCase))).ToList())
            {
                var args = (Events.Args)Activator.CreateInstance(h.Method.GetParameters()[0].ParameterType, true);
                args.CopyFrom(state);
                Invoke(h.Method, h.Target, args);
                state.CopyFrom(args);
            }
            return state;
        }

        internal static object Invoke(MethodInfo method, object target, params object[] args)
        {
            try { return method.Invoke(target, args); }
            catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); throw; }
        }

        public static TGraph CreateInstance<TGraph>() where TGraph : PXGraph, new() => new TGraph();

        internal Type PrimaryItemType { get; }
        public PXCacheCollection Caches { get; }
        public Dictionary<string, PXView> Views { get; } = new Dictionary<string, PXView>(StringComparer.OrdinalIgnoreCase);
        public PXActionCollection Actions { get; }
        /// <summary>Set by the host while it imports rows into the screen.</summary>
        public bool IsImport { get; set; }
        public bool IsDirty => Caches.All.Any(c => c.IsDirty);

        public TExtension GetExtension<TExtension>() where TExtension : PXGraphExtension => extensions.OfType<TExtension>().FirstOrDefault();

        public virtual void Clear()
        {
            foreach (var c in Caches.All) c.Clear();
        }

        internal object CurrentOf(Type table)
        {
            foreach (var p in CurrentProviders)
                if (table.IsAssignableFrom(p.Key)) return p.Value();
            return Caches[table].Current;
        }

        internal List<object> RowsOf(Type table, bool readOnly) =>
            readOnly ? PXDatabase.Rows(table).Select(r => PXCache.Copy(r.Data)).ToList() : Caches[table].MergedRows();

        /// <summary>Saves every cache in one transaction, the primary DAC's first.</summary>
        public virtual void Persist()
        {
            var caches = Caches.All.Where(c => c.Def.Persistable).ToList();
            using (var scope = new PXTransactionScope())
            {
                Translations = new List<(Type, string, object, object)>();
                var persisted = caches.Select(c => (Cache: c, Rows: c.PersistInsertedUpdated())).ToList();
                foreach (var c in caches) c.PersistDeleted();
                foreach (var (cache, rows) in persisted)
                    foreach (var row in rows) Raise("RowPersisted", cache, null, row);
                scope.Complete();
            }
            foreach (var c in caches) c.Persisted();
        }
    }

    public class PXGraph<TGraph> : PXGraph where TGraph : PXGraph { }

    public class PXGraph<TGraph, TPrimary> : PXGraph<TGraph> where TGraph : PXGraph where TPrimary : class, IBqlTable, new()
    {
        /// <summary>
        /// Only Save and Cancel are declared here, unlike Acumatica's PXGraph&lt;TGraph,
        /// TPrimary&gt;, which also adds Insert, Delete, CopyPaste, First, Previous, Next and Last.
        /// </summary>
        public PXSave<TPrimary> Save;
        public PXCancel<TPrimary> Cancel;
    }

    public abstract class PXGraphExtension
    {
        internal abstract void SetBase(PXGraph graph);
    }

    public abstract class PXGraphExtension<TGraph> : PXGraphExtension where TGraph : PXGraph
    {
        public TGraph Base { get; private set; }
        internal override void SetBase(PXGraph graph) => Base = (TGraph)graph;
    }

    public class PXCacheCollection
    {
        readonly PXGraph graph;
        readonly List<PXCache> ordered = new List<PXCache>();
        internal PXCacheCollection(PXGraph graph) { this.graph = graph; }

        public PXCache this[Type itemType]
        {
            get
            {
                var cache = ordered.FirstOrDefault(c => c.ItemType == itemType);
                if (cache == null)
                    ordered.Add(cache = (PXCache)Activator.CreateInstance(typeof(PXCache<>).MakeGenericType(itemType), graph));
                return cache;
            }
        }

        internal void Touch(Type itemType) { var _ = this[itemType]; }
        internal IEnumerable<PXCache> All => ordered;
    }

    public class PXActionCollection : Dictionary<string, PXAction>
    {
        readonly PXGraph graph;
        internal PXActionCollection(PXGraph graph) : base(StringComparer.OrdinalIgnoreCase) { this.graph = graph; }
        public void PressSave() => graph.Persist();
    }

    public class PXAdapter
    {
        public PXAdapter(PXView view) { View = view; }
        public PXView View { get; }
        /// <summary>
        /// Gives at most the view's current row, unlike Acumatica's adapter, which returns the rows
        /// that the primary view selects.
        /// </summary>
        public IEnumerable Get()
        {
            var current = View?.Cache.Current;
            return current == null ? new object[0] : new[] { current };
        }
    }

    public class PXAction
    {
        bool visible = true, enabled = true;
        internal object Owner;
        internal MethodInfo Handler;

        protected PXAction(PXGraph graph, string name) { Graph = graph; Name = name; }
        public PXGraph Graph { get; }
        public string Name { get; }

        public void SetVisible(bool value) => visible = value;
        public void SetEnabled(bool value) => enabled = value;
        /// <summary>The host's part: whether the UI shows the button.</summary>
        public bool GetVisible() => visible;
        /// <summary>The host's part: whether the UI lets the button be pressed.</summary>
        public bool GetEnabled() => enabled;

        public virtual IEnumerable Press(PXAdapter adapter)
        {
            if (Handler == null) return adapter.Get();
            var result = PXGraph.Invoke(Handler, Owner, Handler.GetParameters().Length == 1 ? new object[] { adapter } : new object[0]) as IEnumerable;
            return result?.Cast<object>().ToList() ?? adapter.Get();
        }

        /// <summary>The host's part: the user presses the button.</summary>
        public void Press() => Press(new PXAdapter(Graph.Views.Values.FirstOrDefault(v => v.ItemType == Graph.PrimaryItemType)));
    }

    public class PXAction<TTable> : PXAction where TTable : class, IBqlTable, new()
    {
        public PXAction(PXGraph graph, string name) : base(graph, name) { }
    }

    public class PXSave<TTable> : PXAction<TTable> where TTable : class, IBqlTable, new()
    {
        public PXSave(PXGraph graph, string name) : base(graph, name) { }
        public override IEnumerable Press(PXAdapter adapter) { Graph.Actions.PressSave(); return adapter.Get(); }
    }

    public class PXCancel<TTable> : PXAction<TTable> where TTable : class, IBqlTable, new()
    {
        public PXCancel(PXGraph graph, string name) : base(graph, name) { }
        public override IEnumerable Press(PXAdapter adapter) { Graph.Clear(); return adapter.Get(); }
    }

    /// <summary>The arguments of field and row events, as the graph's handlers take them.</summary>
    public sealed class Events
    {
        public class Args
        {
            internal Args() { }
            internal object RowObject, OldRowObject;
            public PXCache Cache { get; internal set; }
            public object NewValue { get; set; }
            public bool ExternalCall { get; internal set; }
            public bool Cancel { get; set; }

            internal void CopyFrom(Args a)
            {
                Cache = a.Cache; RowObject = a.RowObject; OldRowObject = a.OldRowObject;
                NewValue = a.NewValue; ExternalCall = a.ExternalCall; Cancel = a.Cancel;
            }
        }

        public class RowArgs<T> : Args { internal RowArgs() { } public T Row => (T)RowObject; }
        public class RowSelected<T> : RowArgs<T> { }
        public class RowSelecting<T> : RowArgs<T> { }
        public class RowInserting<T> : RowArgs<T> { }
        public class RowInserted<T> : RowArgs<T> { }
        public class RowUpdated<T> : RowArgs<T> { public T OldRow => (T)OldRowObject; }
        public class RowPersisting<T> : RowArgs<T> { }
        public class RowPersisted<T> : RowArgs<T> { }
        public class FieldDefaulting<TField> : Args { public object Row => RowObject; }
        public class FieldUpdated<T, TField> : RowArgs<T> { }
        public class FieldVerifying<T, TField> : RowArgs<T> { }
    }
}
