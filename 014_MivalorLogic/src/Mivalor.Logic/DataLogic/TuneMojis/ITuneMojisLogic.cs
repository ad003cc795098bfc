/*
 * Declares TuneMoji discovery: a load that, unlike the radio load, takes no DataStorage, a
 * string-keyed dictionary of TuneMoji lists, and an event carrying that dictionary.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Bellalix.Models.Server.TuneMojis;

namespace Mivalor.Logic.DataLogic.TuneMojis
{
	public interface ITuneMojisLogic
	{
		event EventHandler<IDictionary<string, IList<TuneMoji>>>  OnTuneMojisRetrievedDiscovery;             
		Task LoadServerTuneMojisDiscovery();         
		IDictionary<string, IList<TuneMoji>> TuneMojisDictionary {get;}
	}  
}
