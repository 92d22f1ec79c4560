// Stand-in for the host framework: the one interpreter that walks BQL types and evaluates them in
// memory against the graph's caches merged with the database.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using PX.Data.BQL;
using PX.Data.BQL.Fluent;

namespace PX.Data
{
    internal class BqlQuery
    {
        public Type Main;
        public Type Where;
        public Type SelectField;
        public bool ReadOnly;
        public readonly List<(Type Table, Type On)> Joins = new List<(Type, Type)>();
        public readonly List<Type> Order = new List<Type>();
    }

    internal class BqlContext
    {
        public PXGraph Graph;
        public object Self;
        public object[] Params;
        public readonly List<object> Rows = new List<object>();
        public readonly List<Type> Tables = new List<Type>();
    }

    public static class BqlEngine
    {
        static Type Def(Type t) => t.IsGenericType ? t.GetGenericTypeDefinition() : t;
        static string Name(Type t) => t.Name.Split('`')[0];
        static Type[] Args(Type t) => t.IsGenericType ? t.GetGenericArguments() : Type.EmptyTypes;
        static Type Last(Type t, int fromEnd = 1) { var a = Args(t); return a[a.Length - fromEnd]; }

        internal static bool IsField(Type t) =>
            typeof(IBqlField).IsAssignableFrom(t) && t.DeclaringType != null && typeof(IBqlTable).IsAssignableFrom(t.DeclaringType);

        /// <summary>The DAC that a field class belongs to.</summary>
        internal static Type Table(Type field) => field.DeclaringType;

        internal static BqlQuery Parse(Type command)
        {
            var q = new BqlQuery();
            var d = Def(command);
            var a = Args(command);
            string n = Name(command);
            if (d == typeof(SelectFrom<>.View)) q.Main = a[0];
            else if (d == typeof(SelectFrom<>.Where<>.View)) { q.Main = a[0]; q.Where = a[1]; }
            else if (d == typeof(FbqlSelect<,>.View))
            {
                var c = Args(a[0]);
                q.Main = c[0];
                q.Where = c[2];
                if (Def(a[0]) == typeof(SelectFromBase<,>.Where<>.Order<>))
                    foreach (var by in Args(c[3])) q.Order.Add(by);
            }
            else if (n.StartsWith("PXSelect") || n == "PXFilter" || n == "PXSetup" || n == "Select")
            {
                q.Main = a[0];
                q.ReadOnly = n == "PXSelectReadonly";
                foreach (var t in a.Skip(1))
                {
                    string tn = Name(t);
                    if (tn == "InnerJoin") q.Joins.Add((Args(t)[0], Args(t)[1]));
                    else if (tn == "OrderBy") q.Order.Add(Args(t)[0]);
                    else q.Where = t;
                }
            }
            else if (n == "Search")
            {
                q.SelectField = a[0];
                q.Main = Table(a[0]);
                if (a.Length > 1) q.Where = a[1];
            }
            else throw new NotSupportedException("BQL command " + command);
            return q;
        }

        /// <summary>Runs a command in a graph; Current of the given row's own DAC reads that row.</summary>
        internal static List<PXResult> Select(PXGraph graph, Type command, object[] pars, object self = null)
        {
            var q = Parse(command);
            int index = 0;
            var joins = q.Joins.Select(j => (j.Table, On: Condition(j.On, ref index))).ToList();
            var where = q.Where == null ? (c => true) : Condition(q.Where, ref index);
            var tuples = new List<object[]>();
            foreach (var row in graph.RowsOf(q.Main, q.ReadOnly))
            {
                var partial = new List<object[]> { new[] { row } };
                foreach (var j in joins)
                {
                    var next = new List<object[]>();
                    foreach (var p in partial)
                        foreach (var cand in graph.RowsOf(j.Table, q.ReadOnly))
                        {
                            var t = p.Concat(new[] { cand }).ToArray();
                            if (j.On(Context(graph, q, t, pars, self))) next.Add(t);
                        }
                    partial = next;
                }
                tuples.AddRange(partial.Where(t => where(Context(graph, q, t, pars, self))));
            }

            var keyNames = q.Order.Count > 0
                ? q.Order.Select(o => (Name(o) == "Asc" ? Last(o) : o).Name).ToList()
                : PXCache.Info(q.Main).Keys.Select(k => k.Name).ToList();
            IEnumerable<object[]> sorted = tuples;
            foreach (var key in keyNames)
            {
                string k = key;
                sorted = sorted is IOrderedEnumerable<object[]> o ? o.ThenBy(t => PXCache.GetValueOf(t[0], k), Comparer) : sorted.OrderBy(t => PXCache.GetValueOf(t[0], k), Comparer);
            }

            var resultType = q.Joins.Count == 0
                ? typeof(PXResult<>).MakeGenericType(q.Main)
                : typeof(PXResult<,>).MakeGenericType(q.Main, q.Joins[0].Table);
            return sorted.Select(t => (PXResult)Activator.CreateInstance(resultType, t)).ToList();
        }

        /// <summary>The first value of a Search, or the first row of a Select.</summary>
        internal static object SelectValue(PXGraph graph, Type command, object self)
        {
            var q = Parse(command);
            var first = Select(graph, command, new object[0], self).FirstOrDefault();
            if (first == null) return null;
            return q.SelectField == null ? first[0] : PXCache.GetValueOf(first[0], q.SelectField.Name);
        }

        static BqlContext Context(PXGraph graph, BqlQuery q, object[] tuple, object[] pars, object self)
        {
            var c = new BqlContext { Graph = graph, Self = self, Params = pars };
            c.Rows.AddRange(tuple);
            c.Tables.Add(q.Main);
            c.Tables.AddRange(q.Joins.Select(j => j.Table));
            return c;
        }

        /// <summary>Evaluates a formula (Switch, Add, Sub, fields, constants) for one row.</summary>
        internal static object Evaluate(PXGraph graph, Type formula, object row)
        {
            int index = 0;
            return Operand(formula, ref index)(RowContext(graph, row));
        }

        /// <summary>Whether a condition (Where) holds on one row.</summary>
        internal static bool Holds(PXGraph graph, Type condition, object row)
        {
            int index = 0;
            return Condition(condition, ref index)(RowContext(graph, row));
        }

        static BqlContext RowContext(PXGraph graph, object row)
        {
            var c = new BqlContext { Graph = graph, Self = row, Params = new object[0] };
            c.Rows.Add(row);
            c.Tables.Add(row.GetType());
            return c;
        }

        /// <summary>The field classes of the given DAC that a formula reads.</summary>
        internal static IEnumerable<Type> FieldsOf(Type formula)
        {
            if (IsField(formula)) return new[] { formula };
            return Args(formula).SelectMany(FieldsOf);
        }

        // Conditions are compiled once a call, so that parameters are numbered in order of appearance.
        static Func<BqlContext, bool> Condition(Type t, ref int index)
        {
            var terms = Chain(t, ref index);
            return c =>
            {
                bool any = false, group = true;
                foreach (var (isOr, term) in terms)
                {
                    if (isOr) { any |= group; group = true; }
                    group = group && term(c);
                }
                return any || group;
            };
        }

        static List<(bool Or, Func<BqlContext, bool> Term)> Chain(Type t, ref int index)
        {
            var a = Args(t);
            string n = Name(t);
            var list = new List<(bool, Func<BqlContext, bool>)>();
            bool isOr = n == "Or";
            if (t.IsNested && (n == "And" || n == "Or"))
            {
                list.Add((false, Condition(a[a.Length - 2], ref index)));
                list.Add((isOr, Condition(a[a.Length - 1], ref index)));
            }
            else if (t.IsNested && n.StartsWith("Is"))
            {
                var left = Operand(a[a.Length - 2], ref index);
                var right = Operand(a[a.Length - 1], ref index);
                string op = n.Substring(2);
                list.Add((false, c => Compare(left(c), right(c), op)));
            }
            else if (n == "Where2")
            {
                list.Add((false, Condition(a[0], ref index)));
                list.AddRange(Chain(a[1], ref index));
            }
            else if (a.Length == 1 && n == "And")
                list.Add((false, Condition(a[0], ref index)));
            else if (n == "Where" || n == "And" || n == "Or" || n == "On")
            {
                var left = Operand(a[0], ref index);
                string op = Name(a[1]);
                var right = Operand(Args(a[1])[0], ref index);
                list.Add((isOr, c => Compare(left(c), right(c), op)));
                if (a.Length == 3) list.AddRange(Chain(a[2], ref index));
            }
            else throw new NotSupportedException("BQL condition " + t);
            return list;
        }

        static Func<BqlContext, object> Operand(Type t, ref int index)
        {
            string n = Name(t);
            var a = Args(t);
            if (typeof(IBqlConstant).IsAssignableFrom(t))
            {
                var value = ((IBqlConstant)Activator.CreateInstance(t)).Value;
                return c => value;
            }
            if (IsField(t)) return c => RowValue(c, t);
            if (n == "Current" || (t.IsNested && n == "FromCurrent"))
            {
                var f = a[a.Length - 1];
                return c => CurrentValue(c, f);
            }
            if (n == "Required" || n == "AsString")
            {
                int i = index++;
                return c => i < c.Params.Length ? c.Params[i] : null;
            }
            if (n == "Switch")
            {
                var cases = new List<(Func<BqlContext, bool>, Func<BqlContext, object>)>();
                foreach (var cs in Args(a[0]).Length == 2 && Name(a[0]) == "Case" ? new[] { a[0] } : Args(a[0]))
                    cases.Add((Condition(Args(cs)[0], ref index), Operand(Args(cs)[1], ref index)));
                var otherwise = a.Length > 1 ? Operand(a[1], ref index) : (c => null);
                return c =>
                {
                    foreach (var (when, then) in cases)
                        if (when(c)) return then(c);
                    return otherwise(c);
                };
            }
            if (n == "Add" || n == "Sub")
            {
                var x = Operand(a[0], ref index);
                var y = Operand(a[1], ref index);
                int sign = n == "Add" ? 1 : -1;
                return c =>
                {
                    var vx = x(c); var vy = y(c);
                    if (vx == null || vy == null) return null;
                    return Convert.ToDecimal(vx) + sign * Convert.ToDecimal(vy);
                };
            }
            // Only constants, fields, Current, FromCurrent, Required, AsString, Switch, Add and
            // Sub are read here, so any other operand throws NotSupportedException here. The
            // framework also evaluates formulas such as Mult and Div.
            throw new NotSupportedException("BQL operand " + t);
        }

        static object RowValue(BqlContext c, Type field)
        {
            var table = Table(field);
            for (int i = 0; i < c.Rows.Count; i++)
                if (c.Tables[i] == table || (c.Rows[i] != null && table.IsInstanceOfType(c.Rows[i])))
                    return PXCache.GetValueOf(c.Rows[i], field.Name);
            return CurrentValue(c, field);
        }

        static object CurrentValue(BqlContext c, Type field)
        {
            var table = Table(field);
            if (c.Self != null && table.IsInstanceOfType(c.Self)) return PXCache.GetValueOf(c.Self, field.Name);
            return PXCache.GetValueOf(c.Graph.CurrentOf(table), field.Name);
        }

        static object Normalize(object v)
        {
            switch (v)
            {
                case int _: case long _: case short _: case decimal _: case double _: case float _: case byte _:
                    return Convert.ToDecimal(v);
                case string s: return s.TrimEnd();
                default: return v;
            }
        }

        static readonly IComparer<object> Comparer = Comparer<object>.Create((x, y) =>
        {
            if (x == null || y == null) return x == null ? (y == null ? 0 : -1) : 1;
            x = Normalize(x); y = Normalize(y);
            if (x is string sx && y is string sy) return string.Compare(sx, sy, StringComparison.OrdinalIgnoreCase);
            if (x is decimal && y is string) y = decimal.Parse((string)y, CultureInfo.InvariantCulture);
            if (y is decimal && x is string) x = decimal.Parse((string)x, CultureInfo.InvariantCulture);
            return ((IComparable)x).CompareTo(y);
        });

        /// <summary>Compares as the host's database does: a null never matches, strings ignore case
        /// and trailing blanks, Like takes % and _.</summary>
        public static bool Compare(object left, object right, string op)
        {
            if (left == null || right == null) return false;
            if (op == "Like")
            {
                string pattern = "^" + Regex.Escape(Normalize(right).ToString()).Replace("%", ".*").Replace("_", ".") + "$";
                return Regex.IsMatch(Normalize(left).ToString(), pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            int cmp;
            try { cmp = Comparer.Compare(left, right); }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException) { return op == "NotEqual"; }
            switch (op)
            {
                case "Equal": return cmp == 0;
                case "NotEqual": return cmp != 0;
                // Only Equal, NotEqual and Like are compared in this stub, so any other operator
                // throws NotSupportedException here, unlike the framework, which also evaluates
                // comparisons such as Greater, GreaterEqual, Less and LessEqual.
                default: throw new NotSupportedException("BQL comparison " + op);
            }
        }
    }
}
