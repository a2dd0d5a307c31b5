/*
 * Holds chart points as a name and a double value passed to the constructor, plus a MucDoHaiLong
 * record made of two double properties.
 */
namespace AppDashBoard.Models.MucDoHaiLong
{
    public class ChartDataModel
    {
        public string Name { get; set; }
        public double Value { get; set; }
        public ChartDataModel(string name, double value)
        {
            Name = name;
            Value = value;
        }

    }
    public class MucDoHaiLong
    {
        public double SoLuotDanhGia { get; set; }
        public double HaiLong { get; set; }
    }
    
}
