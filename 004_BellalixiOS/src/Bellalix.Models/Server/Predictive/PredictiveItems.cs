/*
 * Three small predictive item types: music by name, radio or podcast by id and name, and Tunemoji
 * by title.
 */
namespace Bellalix.Models.Server.Predictive
{
    public class PredictiveItemMusic
    {
        public string Name { get; set; }
    }

    public class PredictiveItemRadioPodcast
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class PredictiveItemTunemoji
    {
        public string Title { get; set; }
    }
}
