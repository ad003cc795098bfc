/*
 * Declares a single Load call that takes a PostBase post.
 */
using Bellalix.Models.Views;

namespace Mivalor.ViewControllers.Timeline
{
	public interface ILiveSoccerEventViewController
	{
		void Load(PostBase post); 
	}
}
