// Stand-in for the host framework: exceptions, messages, long operations, redirects and the
// session.
using System;
using System.Web;

namespace PX.Data
{
    public class PXException : Exception
    {
        public PXException(string message) : base(message) { }
        public PXException(string format, params object[] args) : base(string.Format(format, args)) { }
    }

    public class PXSetPropertyException : PXException
    {
        /// <summary>
        /// Item and errorLevel are ignored and no ErrorLevel is kept, unlike Acumatica's exception,
        /// which exposes the level.
        /// </summary>
        public PXSetPropertyException(IBqlTable item, string format, PXErrorLevel errorLevel) : base(format) { }
        public PXSetPropertyException(IBqlTable item, string format, params object[] args) : base(format, args) { }
    }

    public class PXOuterException : PXException
    {
        public PXOuterException(string[] innerMessages, string message) : base(message) { InnerMessages = innerMessages; }
        public string[] InnerMessages { get; }
    }

    public class PXBaseRedirectException : PXException
    {
        public enum WindowMode { New, NewWindow }
        public PXBaseRedirectException(string message) : base(message ?? "Redirect") { }
        public WindowMode Mode { get; set; }
    }

    /// <summary>Opens another screen; Graph is that screen.</summary>
    public class PXRedirectRequiredException : PXBaseRedirectException
    {
        public PXRedirectRequiredException(PXGraph graph, string message) : base(message) { Graph = graph; }
        public PXGraph Graph { get; }
    }

    public static class PXMessages
    {
        /// <summary>
        /// Only formats, unlike Acumatica, which first translates the format into the current
        /// locale.
        /// </summary>
        public static string LocalizeFormat(string format, params object[] args) => string.Format(format, args);
    }

    /// <summary>Runs the delegate at once; what it throws reaches the caller.</summary>
    public static class PXLongOperation
    {
        /// <summary>
        /// Acumatica instead runs the delegate in the background and returns at once.
        /// </summary>
        public static void StartOperation(PXGraph graph, Action method) => method();
    }

    /// <summary>The session's data, read from the real HttpContext.Current.Session.</summary>
    public class PXSessionStatePXData
    {
        public SessionItems<PX.SM.FileInfo> FileInfo { get; } = new SessionItems<PX.SM.FileInfo>();

        public class SessionItems<T>
        {
            public T this[string key] => (T)HttpContext.Current.Session[key];
        }
    }
}

namespace PX.Common
{
    public static class PXContext
    {
        public static T SessionTyped<T>() where T : new() => new T();
    }

    public class PXLocalizableAttribute : Attribute { }
}

namespace PX.Data.ReferentialIntegrity.Attributes
{
    using System.Linq;

    public abstract class PrimaryKeyOf<TTable> where TTable : class, IBqlTable, new()
    {
        static TTable Find(PXGraph graph, Type[] keys, object[] values) =>
            graph.RowsOf(typeof(TTable), false).Cast<TTable>().FirstOrDefault(r =>
                keys.Select((k, i) => BqlEngine.Compare(PXCache.GetValueOf(r, k.Name), values[i], "Equal")).All(x => x));

        public class By<K1> { public static TTable FindBy(PXGraph graph, object k1) => Find(graph, new[] { typeof(K1) }, new[] { k1 }); }
        public class By<K1, K2> { public static TTable FindBy(PXGraph graph, object k1, object k2) => Find(graph, new[] { typeof(K1), typeof(K2) }, new[] { k1, k2 }); }
        public class By<K1, K2, K3, K4> { public static TTable FindBy(PXGraph graph, object k1, object k2, object k3, object k4) => Find(graph, new[] { typeof(K1), typeof(K2), typeof(K3), typeof(K4) }, new[] { k1, k2, k3, k4 }); }
    }
}
