/*
 * Declares three parameterless calls, each paired with an event of the matching name.
 */
using System;

namespace Mivalor.Logic.TutorialLogic
{
	public interface ITutorialsManager
	{
		event EventHandler OnShowMyChannelsTutorial;
		event EventHandler OnShowSearchTutorial;
		event EventHandler OnShowTimelineTutorial;

		void ShowMyChannelsTutorial();
		void ShowSearchTutorial();
		void ShowTimelineTutorial();	
	}
}
