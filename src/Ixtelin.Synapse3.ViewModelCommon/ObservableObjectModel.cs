using System.ComponentModel;

namespace Ixtelin.Synapse3.ViewModelCommon
{
    /// <summary>
    /// Base of the view models: tells a bound view when a property changes.
    /// </summary>
    public class ObservableObjectModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the property of that name.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
