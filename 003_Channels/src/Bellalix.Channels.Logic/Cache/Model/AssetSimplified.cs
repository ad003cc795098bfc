/*
 * Lightweight snapshot of an asset: its id, runtime type, state flags and an optional attached
 * playlist object.
 */
namespace Bellalix.Channels.Logic.Cache.Model
{
	using System;

	using Bellalix.Models.Channels;

	public class AssetSimplified
	{
		public string Id { get; set; }

		public LiveVideoState LiveState { get; set; }

		public Type Type { get; set; }

		public bool IsPremium { get; set; }

		public bool IsBlocked { get; set; }

		public object MusicData { get; set; }
	}
}
