/*
 * Bindable model holding a single group key; changing it raises PropertyChanged through the
 * PropertyChanged library's interceptor rather than invoking the event directly.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PropertyChanged;

namespace CynoRex.Core.Forms.DataModels
{
    public class GroupedOrderTaskProductDto : INotifyPropertyChanged
    {
        string _groupKey;
        public string GroupKey
        {
            get { return _groupKey; }
            set
            {
                // Ordinal comparison means keys differing only in case count as changed; equal
                // keys, including two nulls, raise no notification.
                if (string.Equals(_groupKey, value, System.StringComparison.Ordinal))
                    return;

                _groupKey = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Passes Intercept a delegate that raises the event, plus the caller's member name
            // filled in by CallerMemberName.
            PropertyChangedNotificationInterceptor.Intercept(this, () => RaisePropertyChanged(propertyName), propertyName);
        }
    }
}
