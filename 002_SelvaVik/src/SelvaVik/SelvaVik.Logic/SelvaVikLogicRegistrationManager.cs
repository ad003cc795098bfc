/*
 * Replaces default service bindings in the shared Ninject kernel with this app's versions, and
 * must run before those interfaces are resolved. Each interface is unbound first, so later
 * resolutions get the new type. The data manager is a singleton, so one instance keeps the loaded
 * storage. The loader and settings get a new instance on each resolve.
 */
using SelvaVik.Logic.DataLogic;
using SelvaVik.Logic.Options;
using Bellalix.Services;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.Options;
using Ninject;

namespace SelvaVik.Logic
{
	/// <summary>
	/// SelvaVik logic registration manager.
	/// </summary>
	public static class SelvaVikLogicRegistrationManager
	{
        /// <summary>
        /// Registers the channel-specific service bindings.
        /// </summary>
        public static void Register()
        {
            KernelContainer.StandardKernel.Unbind<IDataManager>();
            KernelContainer.StandardKernel.Bind<IDataManager>().To<DataSelvaVikManager>().InSingletonScope();
			KernelContainer.StandardKernel.Unbind<IServerDataLoader>();
            KernelContainer.StandardKernel.Bind<IServerDataLoader>().To<ServerDataLoaderSelvaVik>();
			KernelContainer.StandardKernel.Unbind<ISettingsManager>();
			KernelContainer.StandardKernel.Bind<ISettingsManager>().To<SettingsSelvaVikManager>();
        }      
	}
}
