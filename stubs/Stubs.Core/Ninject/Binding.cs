// Stand-in for Ninject 3: the binding syntax (Bind<T>().To<C>().InSingletonScope().Named(..).WithConstructorArgument(..)).
using System;
using System.Collections.Generic;

namespace Ninject
{
    /// <summary>
    /// Only Kernel is offered here, while Ninject's IContext also carries the request, the binding,
    /// the plan and the parameters of the activation.
    /// </summary>
    public interface IContext
    {
        IKernel Kernel { get; }
    }

    public interface IBindingToSyntax<T>
    {
        IBindingWhenInNamedWithOrOnSyntax<TImplementation> To<TImplementation>() where TImplementation : T;

        IBindingWhenInNamedWithOrOnSyntax<T> ToConstant(T value);
    }

    /// <summary>
    /// Only these three calls can be chained here, whereas Ninject's syntax also offers When
    /// conditions, other scopes, property values and activation hooks.
    /// </summary>
    public interface IBindingWhenInNamedWithOrOnSyntax<T>
    {
        IBindingWhenInNamedWithOrOnSyntax<T> InSingletonScope();

        IBindingWhenInNamedWithOrOnSyntax<T> Named(string name);

        IBindingWhenInNamedWithOrOnSyntax<T> WithConstructorArgument(string name, Func<IContext, object> callback);
    }

    public class ActivationException : Exception
    {
        public ActivationException(string message) : base(message)
        {
        }
    }

    internal class Binding
    {
        public Binding(Type service)
        {
            Service = service;
            Implementation = service;
        }

        public Type Service { get; }

        public Type Implementation { get; set; }

        public object Constant { get; set; }

        public bool Singleton { get; set; }

        public object Instance { get; set; }

        public string Name { get; set; }

        public Dictionary<string, Func<IContext, object>> Arguments { get; } = new Dictionary<string, Func<IContext, object>>();
    }

    internal class BindingSyntax<T> : IBindingToSyntax<T>, IBindingWhenInNamedWithOrOnSyntax<T>
    {
        private readonly Binding binding;

        public BindingSyntax(Binding binding)
        {
            this.binding = binding;
        }

        public IBindingWhenInNamedWithOrOnSyntax<TImplementation> To<TImplementation>() where TImplementation : T
        {
            binding.Implementation = typeof(TImplementation);
            return new BindingSyntax<TImplementation>(binding);
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> ToConstant(T value)
        {
            binding.Constant = value;
            return this;
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> InSingletonScope()
        {
            binding.Singleton = true;
            return this;
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> Named(string name)
        {
            binding.Name = name;
            return this;
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> WithConstructorArgument(string name, Func<IContext, object> callback)
        {
            binding.Arguments[name] = callback;
            return this;
        }
    }
}
