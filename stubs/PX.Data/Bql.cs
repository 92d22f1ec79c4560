// Stand-in for the host framework: the BQL query and formula types. They carry no logic of
// their own; BqlEngine walks them.
using System;

namespace PX.Data
{
    public interface IBqlTable { }
    public abstract class PXBqlTable : IBqlTable { }
    public interface IBqlField { }
    public interface IBqlOperand { }
    public interface IBqlConstant { object Value { get; } }

    public abstract class BqlConstantBase : IBqlConstant, IBqlOperand
    {
        protected BqlConstantBase(object value) { Value = value; }
        public object Value { get; }
    }

    public class True : BqlConstantBase { public True() : base(true) { } }
    public class False : BqlConstantBase { public False() : base(false) { } }
    public class decimal0 : BqlConstantBase { public decimal0() : base(0m) { } }

    // Classic conditions
    public class Where<TOperand, TComparison> { }
    public class Where<TOperand, TComparison, TNext> { }
    public class Where2<TCondition, TNext> { }
    public class And<TCondition> { }
    public class And<TOperand, TComparison> { }
    public class And<TOperand, TComparison, TNext> { }
    public class Or<TOperand, TComparison> { }
    public class Or<TOperand, TComparison, TNext> { }
    public class On<TOperand, TComparison> { }
    public class On<TOperand, TComparison, TNext> { }
    public class Equal<TOperand> { }
    public class NotEqual<TOperand> { }
    public class Like<TOperand> { }
    public class Required<TField> : IBqlOperand { }
    public class Current<TField> : IBqlOperand { }

    // Classic commands
    public class Search<TField> { }
    public class Search<TField, TWhere> { }
    public class Select<TTable, TWhere> { }
    public class InnerJoin<TTable, TOn> { }
    public class OrderBy<TSort> { }
    public class Asc<TField> { }

    // Formulas
    public class Switch<TCase, TDefault> : IBqlOperand { }
    public class Case<TWhere, TValue> { }
    public class Add<TOperand1, TOperand2> : IBqlOperand { }
    public class Sub<TOperand1, TOperand2> : IBqlOperand { }
    public class Default<TField> { }
    public class SumCalc<TField> { }
}

namespace PX.Data.BQL
{
    public interface IBqlDataType { }
    public interface IBqlString : IBqlDataType { }
    public interface IBqlInt : IBqlDataType { }
    public interface IBqlBool : IBqlDataType { }
    public interface IBqlDecimal : IBqlDataType { }
    public interface IBqlDateTime : IBqlDataType { }
    public interface IBqlGuid : IBqlDataType { }
    public interface IBqlLong : IBqlDataType { }
    public interface IBqlByteArray : IBqlDataType { }

    /// <summary>Fluent conditions chain with And and Or.</summary>
    public abstract class FbqlCondition<TSelf>
    {
        public class And<TNext> : FbqlCondition<And<TNext>> { }
        public class Or<TNext> : FbqlCondition<Or<TNext>> { }
    }

    public abstract class BqlFieldBase<TSelf> : IBqlField, IBqlOperand
    {
        public class IsEqual<TOperand> : FbqlCondition<IsEqual<TOperand>> { }
        public class IsNotEqual<TOperand> : FbqlCondition<IsNotEqual<TOperand>> { }
        public class IsLike<TOperand> : FbqlCondition<IsLike<TOperand>> { }
        public class FromCurrent : IBqlOperand { }
        public class Asc { }
    }

    public abstract class BqlType<TDataType, TValue> where TDataType : IBqlDataType
    {
        public abstract class Field<TSelf> : BqlFieldBase<TSelf> { }
        public abstract class Constant<TSelf> : BqlConstantBase
        {
            protected Constant(TValue value) : base(value) { }
        }
    }

    public abstract class BqlString : BqlType<IBqlString, string> { }
    public abstract class BqlInt : BqlType<IBqlInt, int> { }
    public abstract class BqlBool : BqlType<IBqlBool, bool> { }
    public abstract class BqlDecimal : BqlType<IBqlDecimal, decimal> { }
    public abstract class BqlDateTime : BqlType<IBqlDateTime, DateTime> { }
    public abstract class BqlGuid : BqlType<IBqlGuid, Guid> { }
    public abstract class BqlLong : BqlType<IBqlLong, long> { }
    public abstract class BqlByteArray : BqlType<IBqlByteArray, byte[]> { }

    /// <summary>Fluent parameters, taken in order of appearance.</summary>
    public static class P
    {
        /// <summary>
        /// Only AsString is here; Acumatica's P also has AsInt, AsDecimal, AsDateTime and other
        /// parameter types.
        /// </summary>
        public class AsString : IBqlOperand { }
    }
}

namespace PX.Data.BQL.Fluent
{
    public interface IFbqlJoin { }
    public abstract class TypeArrayOf<T> { public class Empty { } }
    public class By<TSort> { }
    public class SelectFromBase<TTable, TJoins>
    {
        public class Where<TCondition> { public class Order<TOrder> { } }
    }

    /// <summary>
    /// Only Where and View are nested here; Acumatica's SelectFrom also offers joins, ordering and
    /// aggregation through nested types.
    /// </summary>
    public class SelectFrom<TTable> where TTable : class, IBqlTable, new()
    {
        public class View : PXSelectBase<TTable>
        {
            public View(PXGraph graph) : base(graph) { }
        }

        public class Where<TCondition>
        {
            public class View : PXSelectBase<TTable>
            {
                public View(PXGraph graph) : base(graph) { }
                public static PXResultset<TTable> Select(PXGraph graph, params object[] pars) => SelectStatic(graph, typeof(View), pars);
            }
        }
    }

    public class FbqlSelect<TCommand, TTable> where TTable : class, IBqlTable, new()
    {
        public class View : PXSelectBase<TTable>
        {
            public View(PXGraph graph) : base(graph) { }
        }
    }
}
