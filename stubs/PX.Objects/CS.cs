// Stand-in for the host framework: the numbering (CS) data classes and screen that the
// customization uses. Written from the callers in src/; not the host's own source.
using System;
using PX.Data;

namespace PX.Objects.CS
{
    /// <summary>A numbering: the symbol shown on a new document and its sequences.</summary>
    [Serializable]
    public class Numbering : PXBqlTable, IBqlTable
    {
        [PXDBString(10, IsKey = true, IsUnicode = true)]
        public virtual string NumberingID { get; set; }
        public abstract class numberingID : PX.Data.BQL.BqlString.Field<numberingID> { }

        [PXDBString(60, IsUnicode = true)]
        public virtual string Descr { get; set; }
        public abstract class descr : PX.Data.BQL.BqlString.Field<descr> { }

        [PXDBBool]
        [PXDefault(false)]
        public virtual bool? UserNumbering { get; set; }

        [PXDBString(15, IsUnicode = true)]
        public virtual string NewSymbol { get; set; }
    }

    /// <summary>One number range of a numbering.</summary>
    [Serializable]
    public class NumberingSequence : PXBqlTable, IBqlTable
    {
        [PXDBIdentity(IsKey = true)]
        public virtual int? NumberingSEQ { get; set; }

        [PXDBString(10, IsUnicode = true)]
        [PXDBDefault(typeof(Numbering.numberingID))]
        [PXParent(typeof(Select<Numbering, Where<Numbering.numberingID, Equal<Current<NumberingSequence.numberingID>>>>))]
        public virtual string NumberingID { get; set; }
        public abstract class numberingID : PX.Data.BQL.BqlString.Field<numberingID> { }

        [PXDBString(15, IsUnicode = true)]
        public virtual string StartNbr { get; set; }

        [PXDBString(15, IsUnicode = true)]
        public virtual string EndNbr { get; set; }

        [PXDBString(15, IsUnicode = true)]
        public virtual string LastNbr { get; set; }

        [PXDBString(15, IsUnicode = true)]
        public virtual string WarnNbr { get; set; }

        [PXDBDate]
        public virtual DateTime? StartDate { get; set; }
        public abstract class startDate : PX.Data.BQL.BqlDateTime.Field<startDate> { }

        [PXDBInt]
        [PXDefault(1)]
        public virtual int? NbrStep { get; set; }
    }

    /// <summary>The numbering sequences screen.</summary>
    public class NumberingMaint : PXGraph<NumberingMaint, Numbering>
    {
        public PXSelect<Numbering> Header;

        public PXSelect<NumberingSequence, Where<NumberingSequence.numberingID, Equal<Current<Numbering.numberingID>>>> Sequence;
    }
}
