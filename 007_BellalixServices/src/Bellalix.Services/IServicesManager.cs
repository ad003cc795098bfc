/*
 * Contract for a setup step that receives the Ninject StandardKernel.
 */
using Ninject;

namespace Bellalix.Services
{
    public interface IServicesManager
    {
        void SetUp(StandardKernel standardKernel);
    }
}
