/*
 * Declares one setup call that receives the current Ninject kernel.
 */
using Ninject;

namespace Bellalix.Services.Player
{
    public interface IAudioPlayerRegistrationManager
    {
        void SetUp(StandardKernel currentKernel);
    }
}
