// Stand-in for the host framework: the host's SQL server, as one in-memory database for the
// process. Tables are keyed by DAC type; a DAC derived from another DAC shares the base's table.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PX.Data
{
    public static class PXDatabase
    {
        internal class DbRow
        {
            public long Id;
            public object Data;
        }

        class State
        {
            public Dictionary<Type, List<DbRow>> Tables = new Dictionary<Type, List<DbRow>>();
            public Dictionary<string, int> Counters = new Dictionary<string, int>();
            public long NextId = 1;

            public State Clone() => new State
            {
                Tables = Tables.ToDictionary(t => t.Key, t => t.Value.Select(r => new DbRow { Id = r.Id, Data = PXCache.Copy(r.Data) }).ToList()),
                Counters = new Dictionary<string, int>(Counters),
                NextId = NextId,
            };
        }

        static State state = new State();
        static int temporary = -1000000000;

        /// <summary>The host's part: empties the database.</summary>
        public static void Clear() => state = new State();

        internal static Type Root(Type table)
        {
            while (table.BaseType != null && typeof(IBqlTable).IsAssignableFrom(table.BaseType) && !table.BaseType.IsAbstract)
                table = table.BaseType;
            return table;
        }

        static List<DbRow> TableOf(Type table)
        {
            var root = Root(table);
            if (!state.Tables.TryGetValue(root, out var rows)) state.Tables[root] = rows = new List<DbRow>();
            return rows;
        }

        internal static List<DbRow> Rows(Type table) => TableOf(table).Where(r => table.IsInstanceOfType(r.Data)).ToList();

        internal static long Insert(object data)
        {
            var row = new DbRow { Id = state.NextId++, Data = PXCache.Copy(data, true) };
            TableOf(data.GetType()).Add(row);
            return row.Id;
        }

        internal static bool Update(long id, object data)
        {
            var row = TableOf(data.GetType()).FirstOrDefault(r => r.Id == id);
            if (row != null) row.Data = PXCache.Copy(data, true);
            return row != null;
        }

        internal static void Delete(long id)
        {
            foreach (var t in state.Tables.Values) t.RemoveAll(r => r.Id == id);
        }

        internal static int NextIdentity(string counter)
        {
            state.Counters.TryGetValue(counter, out int last);
            return state.Counters[counter] = last + 1;
        }

        internal static int NextTemporary() => ++temporary;

        internal static object Snapshot() => state.Clone();
        internal static void Restore(object snapshot) => state = (State)snapshot;
    }

    /// <summary>Work inside the scope is undone unless Complete() is called before it is disposed.</summary>
    public class PXTransactionScope : IDisposable
    {
        readonly object snapshot = PXDatabase.Snapshot();
        bool completed;
        public void Complete() => completed = true;
        public void Dispose()
        {
            if (!completed) PXDatabase.Restore(snapshot);
        }
    }

    /// <summary>A connection of its own for reads inside a read; nothing to do in memory.</summary>
    public class PXConnectionScope : IDisposable
    {
        public void Dispose() { }
    }

    /// <summary>A file attached to a row's note.</summary>
    public class NoteDoc : PXBqlTable, IBqlTable
    {
        [PXDBGuid(IsKey = true)]
        public virtual Guid? NoteID { get; set; }

        [PXDBGuid(IsKey = true)]
        public virtual Guid? FileID { get; set; }
    }

    /// <summary>The user's session: its business date.</summary>
    public class AccessInfo : PXBqlTable, IBqlTable
    {
        public abstract class businessDate : PX.Data.BQL.BqlDateTime.Field<businessDate> { }
    }
}
