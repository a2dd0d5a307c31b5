/*
 * Two module identifiers, GPXD and PAVP, implicitly numbered 0 and 1.
 */
using Xamarin.Forms;
namespace AppDashBoard.Utils
{
    public enum ModuleName
    {
        GPXD,
        PAVP
    }
}
