/*
 * Decides whether an old and a new object count as the same data.
 */
namespace Bellalix.Utils.Tools
{
    public interface IDataComparer{
        bool AreTheSame(object oldData , object newData);
    }
}
