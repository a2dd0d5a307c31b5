/*
 * Contract for items identified by a settable string Id.
 */
namespace AppDashBoard.Customize
{
    public interface ICustomItem
    {
        string Id { get; set; }
    }
}
