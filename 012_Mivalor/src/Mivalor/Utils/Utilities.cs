/*
 * Formatting helpers for display text. ConvertToDuration turns a start and end pair into a live
 * marker, a relative age or a date, and FormatExtendedDataTime calls it with long wording.
 * FormatNumber shortens counts, FormatPhoneNumber normalises digit strings and Swap exchanges two
 * list items. Localized words come from the ILocalize service resolved through XLabs.
 */
using System;
using Bellalix.Utils.Tools;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using XLabs.Ioc;

namespace Mivalor.Utils
{
	public static class Utilities
	{
		public static string ConvertToDuration(DateTime? startTime, DateTime? endTime, bool infinite = false, bool extendedFormat = false)
		{
			// This resolve runs before the checks below, so an ILocalize must be registered even
			// when the result is empty.
			var localizator = Resolver.Resolve <ILocalize> ();

			if (infinite || !startTime.HasValue || !endTime.HasValue)
			{
				return string.Empty;
			}

			if (endTime > DateTime.UtcNow && startTime < DateTime.UtcNow)
			{
				return localizator.GetString ("OnLive");
			}

			var posixTimeEpoch = ToUnixTime(startTime.Value);

			// Elapsed seconds since the start, which is negative when the start lies ahead of now.
			// The largest unit is tried first and truncated: 90000 seconds is 1.04 days, which
			// gives "1D".
			var secondsBetween = ToUnixTime(DateTime.UtcNow) - posixTimeEpoch;

			var days = secondsBetween / (60.0 * 60 * 24);

			if (days > 1)
			{
				if (extendedFormat)
				{
					return string.Format("{0} {1}", (int) days, localizator.GetString ("DaysAgo"));
				}

				return ((int) days).ToString() + "D";
			}

			var hours = secondsBetween / (60.0 * 60);

			if (hours > 1)
			{
				if (extendedFormat)
				{
					return string.Format("{0} {1}", (int) hours, localizator.GetString ("HoursAgo"));
				}

				return ((int) hours).ToString() + "H";
			}

			var minutes = secondsBetween / 60.0;

			if (minutes > 1)
			{
				if (extendedFormat)
				{
					return string.Format("{0} {1}", (int) minutes, localizator.GetString ("MinsAgo"));
				}

				return ((int) minutes).ToString() + "M";
			}

			// Reached only when under a minute has passed or when the start is still in the
			// future.
			if (secondsBetween < 0)
			{
				return startTime.Value.ToLocalTime().ToString("dd/MM/yy HH:mm");
			}

			return localizator.GetString ("JustNow");
		}

		public static string FormatExtendedDataTime(DateTime? startTime, DateTime? endTime, bool onLive = false)
		{
			return ConvertToDuration(startTime, endTime, onLive, extendedFormat: true);
		}

		public static string FormatNumber(int numLikes)
		{
			string numLikesStr;

			if (numLikes > 1000000)
			{
				var numLikesInMillions = numLikes / 1000000.0;
				numLikesStr = String.Format("{0:0.0}M", numLikesInMillions);
			}
			else if (numLikes > 5000 && numLikes < 1000000)
			{
				var numLikesInKmeter = numLikes / 1000.0;
				numLikesStr = String.Format("{0:0.0}K", numLikesInKmeter);
			}
			else
			{
				numLikesStr = numLikes.ToString();					
			}

			// For example, 12345 becomes "12.3K" and then "12,3K". Counts up to 5000 stay as plain
			// digits.
			numLikesStr = numLikesStr.Replace('.', ',');
			return numLikesStr;
		}

		public static string FormatPhoneNumber(string result)
		{
			result = result.Replace("+", "");

			var reg = new System.Text.RegularExpressions.Regex("^[0-9]*$");			

			if (!reg.IsMatch(result) )
				return null;

			// Drops a 0 in the third position, so "+4402071234567" becomes "442071234567".
			if (result.Length > 2 && result.Substring(2, 1) == "0") {
				result = result.Remove(2, 1);
			}

			return result;
		}
			
		public static void Swap<T>(IList<T> list, int indexA, int indexB)
		{
			var tmp = list[indexA];
			list[indexA] = list[indexB];
			list[indexB] = tmp;
		}

		private static long ToUnixTime(DateTime dateTime)
		{
			// Counts whole seconds since 1970-01-01 and drops any fraction.
			return (int) (dateTime - new DateTime(1970, 1, 1)).TotalSeconds;
		}
	}
}
