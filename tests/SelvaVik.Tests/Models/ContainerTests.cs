using System;
using Ninject;
using XLabs.Ioc;
using XLabs.Ioc.Ninject;
using Xunit;

namespace SelvaVik.Tests.Models
{
    [Collection("Resolver")]
    public class ContainerTests
    {
        public interface IClock
        {
        }

        public interface IMissing
        {
        }

        public interface ICreator
        {
        }

        public class Clock : IClock
        {
        }

        public class OtherClock : IClock
        {
        }

        public class TwitterCreator : ICreator
        {
        }

        public class RssCreator : ICreator
        {
        }

        public class Helper
        {
        }

        public class Service
        {
            public Service()
            {
            }

            public Service(IClock clock, Helper helper)
            {
                Clock = clock;
                Helper = helper;
            }

            public Service(IClock clock, Helper helper, IMissing missing)
            {
                throw new InvalidOperationException("unresolvable constructor chosen");
            }

            public IClock Clock { get; }

            public Helper Helper { get; }
        }

        public class Factory
        {
            public Factory(ICreator twitterCreator, ICreator rssCreator)
            {
                TwitterCreator = twitterCreator;
                RssCreator = rssCreator;
            }

            public ICreator TwitterCreator { get; }

            public ICreator RssCreator { get; }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BindingsAreTransientUnlessSingleton(bool singleton)
        {
            var kernel = new StandardKernel();
            var binding = kernel.Bind<IClock>().To<Clock>();
            if (singleton)
            {
                binding.InSingletonScope();
            }

            Assert.Equal(singleton, ReferenceEquals(kernel.Get<IClock>(), kernel.Get<IClock>()));
        }

        [Fact]
        public void InjectsTheLongestResolvableConstructorAndCreatesUnboundClasses()
        {
            var kernel = new StandardKernel();
            kernel.Bind<IClock>().To<Clock>();

            var service = kernel.Get<Service>();

            Assert.IsType<Clock>(service.Clock);
            Assert.NotNull(service.Helper);
        }

        [Fact]
        public void NamedBindingsFeedConstructorArguments()
        {
            var kernel = new StandardKernel();
            kernel.Bind<ICreator>().To<TwitterCreator>().Named("Twitter");
            kernel.Bind<ICreator>().To<RssCreator>().Named("RSS");
            kernel.Bind<Factory>().To<Factory>()
                .WithConstructorArgument("twitterCreator", ctx => ctx.Kernel.Get<ICreator>("Twitter"))
                .WithConstructorArgument("rssCreator", ctx => ctx.Kernel.Get<ICreator>("RSS"));

            var factory = kernel.Get<Factory>();

            Assert.IsType<TwitterCreator>(factory.TwitterCreator);
            Assert.IsType<RssCreator>(factory.RssCreator);
        }

        [Fact]
        public void UnbindThenBindReplacesTheImplementation()
        {
            var kernel = new StandardKernel();
            kernel.Bind<IClock>().To<Clock>().InSingletonScope();
            kernel.Get<IClock>();

            kernel.Unbind<IClock>();
            kernel.Bind<IClock>().To<OtherClock>();

            Assert.IsType<OtherClock>(kernel.Get<IClock>());
        }

        [Fact]
        public void ResolverGivesConstantsAndNullForWhatCannotBeMade()
        {
            var kernel = new StandardKernel();
            var clock = new Clock();
            kernel.Bind<IClock>().ToConstant(clock);
            Resolver.ResetResolver(new NinjectContainer(kernel).GetResolver());

            Assert.Same(clock, Resolver.Resolve<IClock>());
            Assert.Null(Resolver.Resolve<IMissing>());
            Assert.Throws<InvalidOperationException>(() => Resolver.SetResolver(new NinjectContainer(kernel).GetResolver()));
        }
    }
}
