/*
 * Declares factory methods that each return one platform-service interface; OpenFileDirectory
 * returns IOpenFileDir and RecurringEvents returns ICalendar, so method and interface names do not
 * always match.
 */
using AppDashBoard.Interfaces;

namespace AppDashBoard.Commons.Interface
{
    public interface IDependency
    {
        IMobileFeature MobileFeature();
        ICreateDirectory CreateDirectory();
        IOpenFileDir OpenFileDirectory();
        IDocumentViewer DocumentViewer();
        ICalendar RecurringEvents();
        IOpenPermission OpenPermission();
        IHideKeyboard HideKeyboard();
        IMultiMediaPickerService MultiMediaPickerService();
    }
}
