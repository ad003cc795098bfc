/*
 * Holds a category list that the constructor creates empty, so it starts non-null.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Server.Channels
{
    public class CategoriesData
    {
        public CategoriesData()
        {
            categories = new List<Category>();
        }
        public IList<Category> categories { get; set; }
    }
}
