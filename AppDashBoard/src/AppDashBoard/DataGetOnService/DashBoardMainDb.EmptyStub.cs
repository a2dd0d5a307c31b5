namespace AppDashBoard.DataGetOnService
{
    public partial class DashBoardMainDb
    {
    }
}
