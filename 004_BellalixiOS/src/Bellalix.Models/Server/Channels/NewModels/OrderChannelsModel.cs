/*
 * Wraps one value of any type in a Value property, set through the constructor.
 */
namespace Bellalix.Models.Server.Channels.NewModels
{
    public class OrderChannelsModel<T>
    {
        public OrderChannelsModel(T value)
        {
            Value = value;
        }
        public T Value { get; set; }
    }
}
