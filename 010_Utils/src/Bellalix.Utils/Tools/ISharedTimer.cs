/*
 * Timer that raises Elapsed after the interval set in Create, repeating when autoReset is true
 * (the default), and is run with Start and Stop.
 */
using System;

namespace Bellalix.Utils.Tools
{
    public interface ISharedTimer
    {
        event EventHandler Elapsed;

        void Create(double interval, bool autoReset = true);
        void Start();
        void Stop();
    }
}
