/*
 * Route request from point (TuX, TuY) to (DenX, Deny), all as doubles.
 */
namespace QLXayDungModule.Models
{
    public class TimDuongDiMapAPI
    {
        public double TuX { get; set; }
        public double TuY { get; set; }
        public double DenX { get; set; }
        public double Deny { get; set; }
    }
}
