/*
 * Contract for adding and removing channel subscriptions and for subscribing to and unsubscribing
 * from a premium channel, using a phone number and a payment method. It also fetches a
 * subscription Payment and sends a promotion code. Load hands it a DataStorage.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using System.Threading.Tasks;

namespace Mivalor.Logic.DataLogic.ChannelLogic
{
    public interface ISubscriptionManager
    {
        void Load(DataStorage dataStorage);

        Task<bool> RemoveSubscription(Channel channel);

        Task<bool> AddSubscription(Channel channel);

        Task<bool> SubscribePremiumChannel(Channel channel, string phoneNumber, PaymentMethods paymentMethod);

        Task<bool> UnSubscribePremiumChannel(Channel channel);

        Task<Payment> SubscriptionPayment(Channel channel);

        void SendPromotionCode(string code = "", string country = "");
    }
}
