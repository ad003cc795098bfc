/*
 * Holds a category's numeric id and its name.
 */
namespace Bellalix.Models.Server.Channels
{
    public class Category
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
