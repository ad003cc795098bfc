/*
 * Contract for building the view of one post inside a parent.
 */
using Android.Views;
using Bellalix.Models.Views;

namespace Mivalor.Droid.Views.Adapters.General
{
    public interface ITimeLineViewGenerator
    {
        View GenerateView(PostBase post, ViewGroup parent);
    }
}
