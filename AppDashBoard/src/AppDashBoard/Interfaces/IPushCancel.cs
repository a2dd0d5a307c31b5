/*
 * Declares one call that cancels a push notification by its int id.
 */
namespace AppDashBoard.Interfaces
{
    public interface IPushCancel
    {
        void CancelPush(int id);
    }
}
