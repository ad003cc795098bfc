/*
 * Holds a single mutable Position field; because it is a class, the value can be shared and
 * updated by reference.
 */
namespace Bellalix.Models.Channels
{
    public class SelectedItem
    {
        public int Position;
    }
}
