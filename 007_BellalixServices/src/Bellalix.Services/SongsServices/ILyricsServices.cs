/*
 * Declares loading lyrics, finding the sentences around a playback millisecond, and clearing the
 * loaded lyrics.
 */
using Bellalix.Models.Music;
using Bellalix.Models.Server.AudioAsset.Music;

namespace Bellalix.Services.SongsServices
{
	public interface ILyricsServices
	{
		void LoadLyrics(Lyrics lyrics);

		CurrentSentences GetCurrentSentence(int millisecond);

		void ClearLyric();
	}
}
