/*
 * Adds a selection flag with change notification on top of DM_TinhTrang.
 */
using ShareXayDung.Models;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace QLXayDungModule.Models
{
    public class TinhTrangModel : DM_TinhTrang, INotifyPropertyChanged
    {

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            // Raises PropertyChanged on every assignment, even when the new value equals the old
            // one.
            set { _isSelected = value; OnPropertyChanged("IsSelected"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the property name when a caller leaves it out.
        /// </summary>
        protected virtual void OnPropertyChanged(
       [CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
