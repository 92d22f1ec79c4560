using PX.Common;
using PX.Data;
using PX.Data.BQL;
using PX.Data.BQL.Fluent;

namespace Alvinix.LB
{
    /// <summary>
    /// Settings screen with a single view of QUAVEROSetup and its own Save and Cancel buttons.
    /// </summary>
    public class QUAVEROSetupMaint : PXGraph<QUAVEROSetupMaint>
    {
        public PXSave<QUAVEROSetup> Save;

        public PXCancel<QUAVEROSetup> Cancel;

        public SelectFrom<QUAVEROSetup>.View SetupRecord;
    }
}
