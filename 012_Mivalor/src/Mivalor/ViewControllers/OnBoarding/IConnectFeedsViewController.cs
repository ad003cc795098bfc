/*
 * Declares a Load call that takes a Channel and an OnBoardingViews value.
 */
using Bellalix.Models.Channels;

namespace Mivalor.ViewControllers.OnBoarding
{
	public interface IConnectFeedsViewController
	{
		void Load (Channel channel, OnBoardingViews view);
	}

	public enum OnBoardingViews
	{
		PreviewCustomizeChannel,
		TermsAndCondition,
		HeaderView,
		/// <summary>
		/// The value 3 is skipped, so ClearTransition is 5 and WebView is 6.
		/// </summary>
		CameraView = 4,
		ClearTransition,
		WebView
	}
}
