using PX.Data;
using PX.Data.BQL.Fluent;
using PX.Objects.AR;

namespace Alvinix.LB
{
    /// <summary>Graph extension of the customer payment method maintenance screen.</summary>
    public class CWLBxCustomerPaymentMethodMaint : PXGraphExtension<CustomerPaymentMethodMaint>
    {
        /// <summary>The <see cref="CWLBCPMLBProfile">Lockbox Profile</see> of the current customer payment method.</summary>
        public SelectFrom<CWLBCPMLBProfile>.Where<CWLBCPMLBProfile.pMInstanceID.IsEqual<CustomerPaymentMethod.pMInstanceID.FromCurrent>>.View QUAVEROProfiles;

        #region Internal Methods
        /// <summary>Should the app load its features?</summary>
        public static bool IsActive()
        {
            return true;
        }
        #endregion
    }
}
