// Stand-in for the host framework: views (PXSelect..., PXFilter, PXSetup) and their results.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PX.Data
{
    public enum WebDialogResult { None, OK, Cancel }

    /// <summary>A view of a graph: its command, its cache and the answer of its dialog.</summary>
    public class PXView
    {
        public PXView(PXGraph graph, Type command) { Graph = graph; Command = command; }
        public PXGraph Graph { get; }
        public Type Command { get; }
        public Type ItemType => BqlEngine.Parse(Command).Main;
        public PXCache Cache => Graph.Caches[ItemType];
        /// <summary>The answer of the view's dialog, as the user gave it.</summary>
        public WebDialogResult Answer { get; set; }
        /// <summary>
        /// Empty in this stub, unlike Acumatica, where it asks the UI to reload the view.
        /// </summary>
        public void RequestRefresh() { }
        public List<PXResult> Select(params object[] pars) => BqlEngine.Select(Graph, Command, pars);
    }

    public abstract class PXSelectBase<T> where T : class, IBqlTable, new()
    {
        protected PXSelectBase(PXGraph graph)
        {
            View = new PXView(graph, GetType());
            graph.Caches.Touch(typeof(T));
        }

        public PXView View { get; }
        public PXCache Cache => View.Cache;
        public virtual T Current { get => (T)Cache.Current; set => Cache.Current = value; }

        public virtual PXResultset<T> Select(params object[] pars) => PXResultset<T>.From(View.Select(pars));

        public static PXResultset<T> SelectStatic(PXGraph graph, Type command, object[] pars) => PXResultset<T>.From(BqlEngine.Select(graph, command, pars));

        public PXResultset<T> Search<TField>(object value, params object[] pars) where TField : IBqlField
        {
            var result = new PXResultset<T>();
            result.AddRange(Select(pars).Where(r => BqlEngine.Compare(Cache.GetValue(r[0], typeof(TField).Name), value, "Equal")));
            return result;
        }

        public T Insert(T row) => (T)Cache.Insert(row);
        public T Update(T row) => (T)Cache.Update(row);
        /// <summary>
        /// Returns the preset answer and never throws, unlike Acumatica's AskExt, which throws to
        /// open the dialog while no answer is given yet.
        /// </summary>
        public WebDialogResult AskExt() => View.Answer;
    }

    public class PXSelect<T> : PXSelectBase<T> where T : class, IBqlTable, new()
    {
        public PXSelect(PXGraph graph) : base(graph) { }
        public static PXResultset<T> Select(PXGraph graph, params object[] pars) => SelectStatic(graph, typeof(PXSelect<T>), pars);
    }

    public class PXSelect<T, TWhere> : PXSelectBase<T> where T : class, IBqlTable, new()
    {
        public PXSelect(PXGraph graph) : base(graph) { }
        public static PXResultset<T> Select(PXGraph graph, params object[] pars) => SelectStatic(graph, typeof(PXSelect<T, TWhere>), pars);
    }

    public class PXSelect<T, TWhere, TOrderBy> : PXSelectBase<T> where T : class, IBqlTable, new()
    {
        public PXSelect(PXGraph graph) : base(graph) { }
        public static PXResultset<T> Select(PXGraph graph, params object[] pars) => SelectStatic(graph, typeof(PXSelect<T, TWhere, TOrderBy>), pars);
    }

    public class PXSelectJoin<T, TJoin, TWhere> : PXSelectBase<T> where T : class, IBqlTable, new()
    {
        public PXSelectJoin(PXGraph graph) : base(graph) { }
        public static PXResultset<T> Select(PXGraph graph, params object[] pars) => SelectStatic(graph, typeof(PXSelectJoin<T, TJoin, TWhere>), pars);
    }

    /// <summary>Reads the database alone, past the graph's caches.</summary>
    public class PXSelectReadonly<T, TWhere> : PXSelectBase<T> where T : class, IBqlTable, new()
    {
        public PXSelectReadonly(PXGraph graph) : base(graph) { }
    }

    /// <summary>A one-row view whose row is created on first use.</summary>
    public class PXFilter<T> : PXSelectBase<T> where T : class, IBqlTable, new()
    {
        public PXFilter(PXGraph graph) : base(graph) { graph.CurrentProviders[typeof(T)] = () => Current; }
        public override T Current
        {
            get => (T)Cache.Current ?? (T)Cache.Insert();
            set => Cache.Current = value;
        }
    }

    /// <summary>The one setup row of a table, read on first use.</summary>
    public class PXSetup<T> : PXSelectBase<T> where T : class, IBqlTable, new()
    {
        public PXSetup(PXGraph graph) : base(graph) { graph.CurrentProviders[typeof(T)] = () => Current; }
        public override T Current
        {
            get => (T)Cache.Current ?? (T)(Cache.Current = Select().Select(r => (T)r).FirstOrDefault());
            set => Cache.Current = value;
        }
        public override PXResultset<T> Select(params object[] pars) => SelectStatic(View.Graph, typeof(PXSelect<T>), pars);
    }

    public class PXResult
    {
        internal readonly object[] Items;
        public PXResult(params object[] items) { Items = items; }
        public object this[int i] => Items[i];
        public object this[Type t] => Items.FirstOrDefault(x => x != null && t.IsInstanceOfType(x));
    }

    public class PXResult<T0> : PXResult where T0 : class, IBqlTable
    {
        public PXResult(T0 i0) : base(i0) { }
        protected PXResult(params object[] items) : base(items) { }
        public static implicit operator T0(PXResult<T0> r) => (T0)r?.Items[0];
    }

    public class PXResult<T0, T1> : PXResult<T0> where T0 : class, IBqlTable where T1 : class, IBqlTable
    {
        public PXResult(T0 i0, T1 i1) : base(i0, i1) { }
        public static implicit operator T1(PXResult<T0, T1> r) => (T1)r?.Items[1];
    }

    public class PXResultset<T0> : List<PXResult<T0>> where T0 : class, IBqlTable
    {
        public int RowCount => Count;

        internal static PXResultset<T0> From(IEnumerable<PXResult> rows)
        {
            var set = new PXResultset<T0>();
            foreach (var r in rows)
                set.Add(r as PXResult<T0> ?? new PXResult<T0>((T0)r[0]));
            return set;
        }

        public static implicit operator T0(PXResultset<T0> set) => set != null && set.Count > 0 ? (T0)set[0] : null;
    }

    public static class PXResultsetExtensions
    {
        /// <summary>The rows of the given type out of results or plain rows.</summary>
        public static IEnumerable<T> RowCast<T>(this IEnumerable source) where T : class
        {
            foreach (var item in source)
                yield return item is PXResult r ? (T)r[typeof(T)] : (T)item;
        }
    }
}
