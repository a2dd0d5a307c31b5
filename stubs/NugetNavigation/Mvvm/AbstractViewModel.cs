// Stand-in for the NugetNavigation package: the base of the app's view models.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace NugetNavigation.Mvvm
{
    public abstract class AbstractViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Called by the navigation service once the page is shown (arrival) or shown
        /// again after the page above it closed (return). Parameters are never null.</summary>
        public virtual Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            return Task.CompletedTask;
        }

        /// <summary>Called when the page is closed or removed from the navigation.</summary>
        public virtual void Destroy()
        {
        }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
