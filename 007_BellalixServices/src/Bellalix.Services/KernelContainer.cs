/*
 * Static, settable holder for the shared Ninject kernel. It stays null until assigned.
 */
using Ninject;

namespace Bellalix.Services
{
    public static class KernelContainer
    {
        public static StandardKernel StandardKernel { get; set; }
    }
}
