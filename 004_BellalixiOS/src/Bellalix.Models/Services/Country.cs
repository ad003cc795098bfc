/*
 * Country entry with code, flag, prefix and name strings.
 */
namespace Bellalix.Models.Services
{
    public class Country
    {
        public string Code { get; set; }

        public string Flag { get; set; }

        public string Prefix { get; set; }

        public string Name { get; set; }
    }
}
