/*
 * Generic holder that wraps a single value, set on construction.
 */
namespace Bellalix.Models.Server.Channels.NewModels
{
    public class ValueModel<T>
    {
        public ValueModel(T value)
        {
            Value = value;
        }
        public T Value { get; set; }
    }
}
