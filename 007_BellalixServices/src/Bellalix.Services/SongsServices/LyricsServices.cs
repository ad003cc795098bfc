/*
 * Keeps one parsed Song built from a Lyrics object and answers which lyric lines surround a
 * playback position. Until LoadLyrics succeeds, or after ClearLyric, every lookup returns an empty
 * CurrentSentences.
 */
using Bellalix.Models.Music;
using Bellalix.Models.Server.AudioAsset.Music;
using System.Linq;

namespace Bellalix.Services.SongsServices
{
	public class LyricsServices : ILyricsServices
	{
		/// <summary>
		/// Stays null until LoadLyrics receives non-null lyrics. Each load replaces it, and
		/// ClearLyric resets it to null.
		/// </summary>
		Song song;

		public void LoadLyrics (Lyrics lyrics)
		{
			if (lyrics == null)
				return;

			song = new Song();
			song.FullLyrics = lyrics.Track.Lyrics;

			if (lyrics.Track.Lrc != null)
			{
				foreach (var line in lyrics.Track.Lrc)
				{
					if (string.IsNullOrWhiteSpace(line.Line))
						continue;

					// int.Parse throws FormatException for a non-numeric Milliseconds value, and
					// any lines added before that point stay in song.
					var sentence = new Sentence {
						Lyrics = line.Line,
						Milliseconds = int.Parse(line.Milliseconds)
					};

					song.Lyrics.Add(sentence);

				}
			}
		}

		public CurrentSentences GetCurrentSentence (int millisecond)
		{
			var sentences = new CurrentSentences ();

			if (song != null && song.Lyrics != null && song.Lyrics.Any())
			{
				var firstMillisecond = song.Lyrics.ElementAt (0).Milliseconds;

				// Lines must be in ascending time order, because the walk stops at the first line
				// later than millisecond. With lines at 0, 5000 and 9000 and a millisecond of
				// 6000, Previous is the 0 line, Current the 5000 line and Following the 9000 line.
				foreach (var sentence in song.Lyrics)
				{
					if (sentence.Milliseconds > millisecond)
					{
						sentences.Following = sentence.Lyrics;
						break;
					}
					else
					{
						sentences.Previous = sentences.Current;
						sentences.Current = sentence.Lyrics;
					}
				}

				return sentences;
			}

			return sentences;
		}

		public void ClearLyric ()
		{
			song = null;
		}
	}
}
