/*
 * Stores the given kernel in KernelContainer. An override must call this base method, or the
 * shared kernel stays unset.
 */
using Ninject;

namespace Bellalix.Services
{
    public abstract class ServicesManagerBase : IServicesManager
    {
        public virtual void SetUp(StandardKernel currentKernel)
        {
            KernelContainer.StandardKernel = currentKernel;
        }
    }
}
