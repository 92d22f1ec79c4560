// Stand-in for the host framework: the few general-ledger and currency data classes that the
// customization uses, and the host namespaces it imports without using a type from them.
// Written from the callers in src/; not the host's own source.
using System;
using PX.Data;

namespace PX.Objects.GL
{
    /// <summary>The company (a single row) with its base currency.</summary>
    [Serializable]
    public class Company : PXBqlTable, IBqlTable
    {
        [PXDBString(5)]
        public virtual string BaseCuryID { get; set; }
        public abstract class baseCuryID : PX.Data.BQL.BqlString.Field<baseCuryID> { }
    }
}

namespace PX.Objects.CM
{
    /// <summary>A currency.</summary>
    [Serializable]
    public class Currency : PXBqlTable, IBqlTable
    {
        public abstract class curyID : PX.Data.BQL.BqlString.Field<curyID> { }
    }
}

// An empty namespace is not written into the assembly, so a using directive in another assembly
// would not find it: each of these namespaces holds one internal marker type, nothing else.
namespace PX.Objects.AP { internal static class NamespaceStandIn { } }
namespace PX.Objects.CA { internal static class NamespaceStandIn { } }
namespace PX.Objects.CR { internal static class NamespaceStandIn { } }
namespace PX.Objects.TX { internal static class NamespaceStandIn { } }
namespace PX.Objects.Common { internal static class NamespaceStandIn { } }
