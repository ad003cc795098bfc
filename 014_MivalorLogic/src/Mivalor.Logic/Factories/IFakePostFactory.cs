/*
 * Create returns nothing, so its only possible effects are on the posts it is given or on other
 * state.
 */
using Bellalix.Models.Views;

using System.Collections.Generic;

namespace Mivalor.Logic.Factories
{
	public interface IFakePostFactory
	{
		void Create(IEnumerable<PostBase> posts);
	}
}
