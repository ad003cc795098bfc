// Stand-in for XLabs.Ioc 2.x: the static Resolver the code resolves its services from.
using System;

namespace XLabs.Ioc
{
    public interface IResolver
    {
        T Resolve<T>() where T : class;
    }

    public static class Resolver
    {
        private static IResolver current;

        public static bool IsSet
        {
            get { return current != null; }
        }

        public static void SetResolver(IResolver resolver)
        {
            if (current != null)
            {
                throw new InvalidOperationException("The resolver can only be set once.");
            }

            current = resolver;
        }

        public static void ResetResolver(IResolver resolver = null)
        {
            current = resolver;
        }

        public static T Resolve<T>() where T : class
        {
            if (current == null)
            {
                throw new InvalidOperationException("The resolver has not been set.");
            }

            return current.Resolve<T>();
        }
    }
}
