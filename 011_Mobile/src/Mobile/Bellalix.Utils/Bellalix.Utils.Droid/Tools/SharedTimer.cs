/*
 * Wraps a System.Timers.Timer behind ISharedTimer and passes each tick to the interface's Elapsed
 * event, with this object as sender. Start and Stop do nothing until Create has made a timer.
 */
using System;
using Bellalix.Utils.Tools;
using System.Timers;

namespace Bellalix.Utils.Droid.Tools
{
    public class SharedTimer : ISharedTimer
    {
        EventHandler elapsed;
        private Timer timer;


        #region ISharedTimer implementation


		public void Create(double interval, bool autoReset=true)
		{
			this.timer = new Timer(interval);
            this.timer.AutoReset = autoReset;
            // Ticks arrive on a thread-pool thread; with autoReset false the event fires only
            // once.
            this.timer.Elapsed += (sender, e) => {
                if(elapsed !=null)
                    elapsed(this, EventArgs.Empty);
            };
		}

        public void Start()
        {
            if (this.timer != null)
                this.timer.Start();
        }

        public void Stop()
        {
            if (this.timer != null)
                this.timer.Stop();
        }

		event EventHandler ISharedTimer.Elapsed
		{
			add
			{
				elapsed += value;
			}
			remove 
			{
				elapsed -= value;
			}
		}


		#endregion


    }
}
