/*
 * Map search request: keyword, X and Y as strings, and integer radius.
 */
namespace QLXayDungModule.Models
{
    public class MapAPI
    {
        public string Keyword { get; set; }
        public string X { get; set; }
        public string Y { get; set; }
        public int radius { get; set; }
    }
}
