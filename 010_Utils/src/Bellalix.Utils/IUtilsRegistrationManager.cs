/*
 * Sets up the utilities against a Ninject StandardKernel that the caller supplies.
 */
using Ninject;

namespace Bellalix.Utils
{
    public interface IUtilsRegistrationManager
    {
        void SetUp(StandardKernel currentKernel);
    }
}
