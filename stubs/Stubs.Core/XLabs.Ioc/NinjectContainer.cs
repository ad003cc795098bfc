// Stand-in for XLabs.Ioc.Ninject 2.x: the resolver over a Ninject kernel (unresolvable services give null).
using Ninject;

namespace XLabs.Ioc.Ninject
{
    public class NinjectContainer
    {
        private readonly IKernel kernel;

        public NinjectContainer(IKernel kernel)
        {
            this.kernel = kernel;
        }

        public IResolver GetResolver()
        {
            return new NinjectResolver(kernel);
        }
    }

    public class NinjectResolver : IResolver
    {
        private readonly IKernel kernel;

        public NinjectResolver(IKernel kernel)
        {
            this.kernel = kernel;
        }

        public T Resolve<T>() where T : class
        {
            try
            {
                return kernel.Get<T>();
            }
            catch (ActivationException ex)
            {
                if (ex.InnerException != null)
                {
                    throw ex.InnerException;
                }

                return null;
            }
        }
    }
}
