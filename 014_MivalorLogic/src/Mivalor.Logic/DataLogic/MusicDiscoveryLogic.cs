/*
 * Loads music channel packages from the server, merges them into one list of distinct channels and
 * publishes it. LoadServerMusicDiscovery checks the network, awaits the packages from the
 * connections manager and turns them into channels through ProcessRetrievedMusicChannels, which
 * also fills the caller's DataStorage. It then stores the list in the music cache before raising
 * OnMusicDiscovery, and the MusicDiscovery property reads that cache back.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Threading.Tasks;
using Bellalix.Utils.Tools;
using Bellalix.Utils.Factories;
using Bellalix.Models.Channels;
using Bellalix.Channels.Logic.Cache;
using Bellalix.ServerConnection.Managers;
using Mivalor.Logic.DataLogic.MusicDiscoveryLogic;

public class MusicDiscoveryLogic:IMusicDiscoveryLogic
{
	private INetworkChecker networkChecker;
	private IChannelFactory channelFactory;
	private EventHandler<IList<Channel>> onMusicDiscovery;
	private IDiscoveryMusicCache musicDataCache;
	private CancellationTokenSource token;
	private IConnectionChannelsManager connectionChannelsManager;


	public MusicDiscoveryLogic(INetworkChecker networkChecker, IChannelFactory channelFactory, IDiscoveryMusicCache musicDataCache, IConnectionChannelsManager connectionChannelsManager)
	{
		this.networkChecker = networkChecker;
		this.channelFactory = channelFactory;
		this.musicDataCache = musicDataCache;
		this.connectionChannelsManager = connectionChannelsManager;
	}


	/// <summary>
	/// Never returns null: while the cache holds nothing, a new empty list is returned.
	/// </summary>
	public IList<Channel> MusicDiscovery
	{
		get
		{
			if (this.musicDataCache.MusicDiscovery == null)
				return new List<Channel> ();
			return this.musicDataCache.MusicDiscovery;
		}
	}

	public async Task LoadServerMusicDiscovery(DataStorage dataStorage)
	{
		// When offline, subscribers get an empty list and the cache keeps its previous data.
		if (!this.networkChecker.IsNetworkAvailable())
		{
			onMusicDiscovery?.Invoke (this, new List<Channel>());
			return;
		}
		if (token == null) {
			token = new CancellationTokenSource ();
		} else {
			token.Cancel ();
			token = new CancellationTokenSource ();
		}

		var cannelsPackages = this.connectionChannelsManager.GetPackageChannels ();
				
		await Task.WhenAll (cannelsPackages);
		var result = ProcessRetrievedMusicChannels (cannelsPackages.Result.ToList (),dataStorage);
		// The cache is updated before the event is raised, so handlers that read MusicDiscovery
		// already see the new list.
		this.musicDataCache.SetData (result);
		onMusicDiscovery?.Invoke (this, result);

	}

	IList<Channel> ProcessRetrievedMusicChannels(IList<PackageChannel> channelsMusicPackage, DataStorage dataStorage)
	{
		IList<Channel> channels = new List<Channel>();
		if (channelsMusicPackage != null && channelsMusicPackage.Any ()) {
			foreach (var package in channelsMusicPackage) {
				foreach (var channelUncomplete in package.Channels) {
					var completeChannel = channelFactory.Create (channelUncomplete);
					completeChannel.PackagesIDs.Add (package.Id);
					// For a duplicate Id, the package Id goes onto the channel already listed and
					// the new instance is dropped. Channel 7 found in package A and then in
					// package B ends as one entry that gains A and then B.
					if (channels.Any (element => element.Id == completeChannel.Id)) {
						channels.Where (d => d.Id == completeChannel.Id).First ().PackagesIDs.Add (package.Id);
					} else {
						channels.Add (completeChannel);
					}
					// Only the first instance for each Id is stored in DataStorage, and entries
					// that already exist are left unchanged.
					if (!dataStorage.Channels.ContainsKey (completeChannel.Id)) {
						dataStorage.Channels.Add (completeChannel.Id, completeChannel);
					}
				}
			}
		}
		return channels;

	}

	#region IMusicDiscoveryLogic implementation

	event EventHandler<IList<Channel>> IMusicDiscoveryLogic.OnMusicDiscovery {
		add {
			onMusicDiscovery += value;
		}
		remove {
			onMusicDiscovery -= value;
		}
	}

	#endregion
}
