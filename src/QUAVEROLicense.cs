/*
 * Holds one unbound, hidden IsLicensed flag. PXVirtual means the cache has no database table
 * behind it, so nothing is stored.
 */
using System;
using PX.Data;

namespace Alvinix.LB
{
    [Serializable]
    [PXCacheName(nameof(QUAVEROLicense))]
    [PXVirtual]
    public class QUAVEROLicense : PXBqlTable, IBqlTable
    {
        #region IsLicensed
        [PXBool]
        [PXUIField(DisplayName = "Licensed", Visible = false)]
        public virtual bool? IsLicensed { get; set; }

        public abstract class isLicensed : PX.Data.BQL.BqlBool.Field<isLicensed> { }
        #endregion
    }
}
