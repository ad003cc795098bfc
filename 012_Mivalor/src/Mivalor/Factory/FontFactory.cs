/*
 * Maps a FontType to the file name of its .ttf font by checking each known type in turn, and
 * returns an empty string for a type that no branch matches.
 */
namespace Mivalor.Factory
{
	public static class FontFactory
	{
		public static string GetFont(FontType type)
		{
			// Stays empty if none of the branches below match, so callers get an empty string for
			// an unlisted type.
			var urlFont = string.Empty;

			if (type == FontType.SourceSansPro_Bold)
			{
				urlFont = "SourceSansPro-Bold.ttf";
			}
			else if (type == FontType.SourceSansPro_Light)
			{
				urlFont = "SourceSansPro-Light.ttf";
			}
			else if (type == FontType.SourceSansPro_Regular)
			{
				urlFont = "SourceSansPro-Regular.ttf";
			}
			else if (type == FontType.SourceSansPro_Semibold)
			{
				urlFont = "SourceSansPro-Semibold.ttf";
			}
			else if (type == FontType.OvertheRainbow)
			{
				urlFont = "OvertheRainbow.ttf";
			}
			else if (type == FontType.Kalam_Bold)
			{
				urlFont = "Kalam-Bold.ttf";
			}

			return urlFont;
		}
	}
}
