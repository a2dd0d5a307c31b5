/*
 * Fetches each platform service from Xamarin.Forms DependencyService on every call, so callers
 * depend on IDependency instead of DependencyService. A service that the platform head has not
 * registered comes back as null.
 */
using AppDashBoard.Commons.Interface;
using AppDashBoard.Interfaces;
using Xamarin.Forms;

namespace AppDashBoard.Commons
{
    /// <summary>
    /// Hands out the platform services that the platform head registers with DependencyService.
    /// </summary>
    public class Dependency : IDependency
    {
        public IMobileFeature MobileFeature() => DependencyService.Get<IMobileFeature>();
        public ICreateDirectory CreateDirectory() => DependencyService.Get<ICreateDirectory>();
        public IOpenFileDir OpenFileDirectory() => DependencyService.Get<IOpenFileDir>();
        public IDocumentViewer DocumentViewer() => DependencyService.Get<IDocumentViewer>();
        /// <summary>
        /// The method named RecurringEvents hands out the ICalendar service.
        /// </summary>
        public ICalendar RecurringEvents() => DependencyService.Get<ICalendar>();
        public IOpenPermission OpenPermission() => DependencyService.Get<IOpenPermission>();
        public IHideKeyboard HideKeyboard() => DependencyService.Get<IHideKeyboard>();
        public IMultiMediaPickerService MultiMediaPickerService() => DependencyService.Get<IMultiMediaPickerService>();
    }
}
