namespace QLXayDungModule.Models
{
    /// <summary>
    /// A map point: a route vertex or a pin (ID is the record id or a LoaiCustomPin value).
    /// </summary>
    public class Coordinates
    {
        public Coordinates() { }

        public Coordinates(long id, double lat, double lng)
        {
            ID = id;
            Lat = lat;
            Lng = lng;
        }

        public long ID { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
        public string Address { get; set; }
    }

    /// <summary>
    /// A place found by the map search (field names as the search service sends them).
    /// </summary>
    public class VietBandoPOI
    {
        public string name { get; set; }
        public string street { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
    }
}
