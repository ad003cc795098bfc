/*
 * Each Show method raises its tutorial's event and then clears that tutorial's flag in Settings,
 * marking it as shown.
 */
using System;

namespace Mivalor.Logic.TutorialLogic
{
	public class TutorialManager: ITutorialsManager
	{
		private EventHandler onShowSearchTutorial;
		private EventHandler onShowTimelineTutorial;
		private EventHandler onShowMyChannelsTutorial;

		/// <summary>
		/// A handler must be subscribed first: with none the field is null, Invoke throws and the
		/// flag stays set.
		/// </summary>
		public void ShowMyChannelsTutorial()
		{
			onShowMyChannelsTutorial.Invoke(this, EventArgs.Empty);
			Settings.ShowMyChannelsTutorial = false;
		}

		public void ShowSearchTutorial()
		{
			onShowSearchTutorial.Invoke(this, EventArgs.Empty);
			Settings.ShowSearchTutorial = false;
		}

		public void ShowTimelineTutorial()
		{
			onShowTimelineTutorial.Invoke(this, EventArgs.Empty);
			Settings.ShowTimelineTutorial = false;
		}

		/// <summary>
		/// The events are implemented explicitly, so they can be subscribed to only through
		/// ITutorialsManager.
		/// </summary>
		event EventHandler ITutorialsManager.OnShowSearchTutorial
		{
			add { onShowSearchTutorial += value; }
			remove { onShowSearchTutorial -= value; }
		}

		event EventHandler ITutorialsManager.OnShowTimelineTutorial
		{
			add { onShowTimelineTutorial += value; }
			remove { onShowTimelineTutorial -= value; }
		}

		event EventHandler ITutorialsManager.OnShowMyChannelsTutorial
		{
			add { onShowMyChannelsTutorial += value; }
			remove { onShowMyChannelsTutorial -= value; }
		}
	}
}
