/*
 * Declares radio discovery: an awaitable load that takes a DataStorage, a string-keyed dictionary
 * of channel lists, and an event that carries a dictionary of the same shape.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Bellalix.Models.Channels;

namespace Mivalor.Logic.DataLogic.RadioLogic
{
	public interface IRadioLogic
	{
		event EventHandler<IDictionary<string, IList<Channel>>>  OnDiscoveryRadio;             
		Task LoadServerDiscoveryRadio(DataStorage dataStorage);         
		IDictionary<string, IList<Channel>> DiscoveryRadio {get;}
	}  
}
