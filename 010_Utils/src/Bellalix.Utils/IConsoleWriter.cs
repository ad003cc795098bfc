/*
 * Abstracts writing text to a console; TokenForQueriesChecker resolves it to log each
 * cancellation.
 */
namespace Bellalix.Utils
{
	public interface IConsoleWriter
	{
		void Write(string text);
	}
}
