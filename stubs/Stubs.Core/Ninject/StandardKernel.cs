// Stand-in for Ninject 3 (StandardKernel): a small reflection container with the binding and resolution API the registrations call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Ninject
{
    public interface IKernel
    {
        T Get<T>();

        T Get<T>(string name);

        object Get(Type service, string name = null);
    }

    public class StandardKernel : IKernel
    {
        private readonly List<Binding> bindings = new List<Binding>();

        public IBindingToSyntax<T> Bind<T>()
        {
            var binding = new Binding(typeof(T));
            lock (bindings)
            {
                bindings.Add(binding);
            }

            return new BindingSyntax<T>(binding);
        }

        public void Unbind<T>()
        {
            lock (bindings)
            {
                bindings.RemoveAll(b => b.Service == typeof(T));
            }
        }

        public T Get<T>()
        {
            return (T)Get(typeof(T));
        }

        public T Get<T>(string name)
        {
            return (T)Get(typeof(T), name);
        }

        public object Get(Type service, string name = null)
        {
            return Resolve(service, name, new List<Type>());
        }

        private object Resolve(Type service, string name, List<Type> path)
        {
            var binding = FindBinding(service, name);
            if (binding == null)
            {
                if (name != null || !IsSelfBindable(service))
                {
                    throw new ActivationException("No matching bindings are available for " + service.FullName + (name == null ? "" : " named " + name));
                }

                return Create(service, null, path);
            }

            if (binding.Constant != null)
            {
                return binding.Constant;
            }

            if (!binding.Singleton)
            {
                return Create(binding.Implementation, binding, path);
            }

            lock (binding)
            {
                return binding.Instance ??= Create(binding.Implementation, binding, path);
            }
        }

        private Binding FindBinding(Type service, string name)
        {
            lock (bindings)
            {
                var matching = bindings.Where(b => b.Service == service && (name == null || b.Name == name)).ToList();
                if (name == null && matching.Count > 1)
                {
                    matching = matching.Where(b => b.Name == null).ToList();
                }

                if (matching.Count > 1)
                {
                    throw new ActivationException("More than one matching bindings are available for " + service.FullName);
                }

                return matching.FirstOrDefault();
            }
        }

        private bool CanResolve(ParameterInfo parameter, Binding binding)
        {
            return (binding != null && binding.Arguments.ContainsKey(parameter.Name))
                || FindBinding(parameter.ParameterType, null) != null
                || IsSelfBindable(parameter.ParameterType)
                || parameter.HasDefaultValue;
        }

        private static bool IsSelfBindable(Type type)
        {
            return type.IsClass && !type.IsAbstract && type != typeof(string) && !type.ContainsGenericParameters
                && !typeof(Delegate).IsAssignableFrom(type);
        }

        private object Create(Type type, Binding binding, List<Type> path)
        {
            if (path.Contains(type))
            {
                throw new ActivationException("Cyclical dependency detected while activating " + type.FullName);
            }

            // Tries constructors from the most parameters to the fewest and takes the first whose
            // every parameter can be filled. It ignores an [Inject] attribute, which Ninject's
            // constructor scorer ranks above every other constructor.
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p, binding)));
            if (constructor == null)
            {
                throw new ActivationException("No constructor of " + type.FullName + " can be satisfied");
            }

            path.Add(type);
            try
            {
                var arguments = constructor.GetParameters().Select(p => ResolveArgument(p, binding, path)).ToArray();
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
            finally
            {
                path.Remove(type);
            }
        }

        private object ResolveArgument(ParameterInfo parameter, Binding binding, List<Type> path)
        {
            if (binding != null && binding.Arguments.TryGetValue(parameter.Name, out var argument))
            {
                return argument(new Context(this));
            }

            if (parameter.HasDefaultValue && FindBinding(parameter.ParameterType, null) == null && !IsSelfBindable(parameter.ParameterType))
            {
                return parameter.DefaultValue;
            }

            return Resolve(parameter.ParameterType, null, path);
        }

        /// <summary>
        /// In this stub, constructor-argument callbacks get a context that holds only the kernel,
        /// while Ninject's IContext also carries the request, the binding and the parameters.
        /// </summary>
        private class Context : IContext
        {
            public Context(IKernel kernel)
            {
                Kernel = kernel;
            }

            public IKernel Kernel { get; }
        }
    }
}
