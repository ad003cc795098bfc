/*
 * Reports a message or an exception, each with an optional url that defaults to empty, and
 * identifies a user with a table of string details.
 */
using System;
using System.Collections.Generic;

namespace Bellalix.Utils.LogServices
{
	public interface ILogService
	{
        void Report(string message, string url="");
        void Report(Exception ex , string url="");
        void Identify(string user , IDictionary<string, string> tableInfo );
	}
}
