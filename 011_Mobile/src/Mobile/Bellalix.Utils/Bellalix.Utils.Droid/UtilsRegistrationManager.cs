/*
 * Registers the Android implementations of the utility interfaces in the Ninject kernel, after the
 * base registrations. Logging, localization, colors, helper methods and social login are
 * singletons. Each request for IDataComparer, ISharedTimer or IConsoleWriter gets a new instance.
 */
using System;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Droid.LogServices;
using Bellalix.Utils.Tools;
using Bellalix.Utils.Droid.Tools;
using Android.Graphics;
using Ninject;

namespace Bellalix.Utils.Droid
{
    public class UtilsRegistrationManager : UtilsRegistrationManagerBase
    {
        public override void SetUp(StandardKernel currentKernel)
        {
            base.SetUp(currentKernel);


            // Singleton scope keeps one Localize, AuxiliarMethods and SocialLogin, so a resource
            // manager or activity set on them once is seen by every consumer.
            currentKernel.Bind<ILogService>().To<LogService>().InSingletonScope();
            currentKernel.Bind<ILocalize>().To<Localize>().InSingletonScope();
            currentKernel.Bind<IColorsServices<Color>>().To<ColorsServices>().InSingletonScope();
            currentKernel.Bind<IAuxiliarMethods>().To<AuxiliarMethods>().InSingletonScope();
            currentKernel.Bind<ISocialLogin>().To<SocialLogin>().InSingletonScope();


            currentKernel.Bind<IDataComparer>().To<DataComparer>();
            currentKernel.Bind<ISharedTimer>().To<SharedTimer>();
            currentKernel.Bind<IConsoleWriter>().To<ConsoleWriter>();


        }
    }
    public class ConsoleWriter : IConsoleWriter
    {
        public void Write(string text)
        {
            System.Console.WriteLine(text);
        }
    }
}
