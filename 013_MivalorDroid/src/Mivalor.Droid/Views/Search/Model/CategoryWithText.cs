/*
 * Pairs a search text with a channel Category so both travel as one value; both properties stay
 * settable after construction.
 */
using Bellalix.Models.Server.Channels;

namespace Mivalor.Droid.Views.Search.Model
{
    public class CategoryWithText
    {
        public CategoryWithText(string textToSearch, Category categoryToSearch)
        {
            TextToSearch = textToSearch;
            CategoryToSearch = categoryToSearch;
        }

        public string TextToSearch { get; set; }

        public Category CategoryToSearch { get; set; }
    }
}
