using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Nordevia.DiagSuite.ViewModels
{
    /// <summary>
    /// Base of the view models: raises property changes and follows the dispose pattern, where
    /// derived classes check _isDisposed and end with base.Dispose(disposing).
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged, IDisposable
    {
        protected bool _isDisposed;

        public event PropertyChangedEventHandler PropertyChanged;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            _isDisposed = true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A null name announces a change of every property.
        /// </summary>
        protected void OnNamedPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Handler for a source whose property names are this view model's own (a hardware
        /// monitor's readings): each change is raised again here under the same name.
        /// </summary>
        protected void ForwardPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnNamedPropertyChanged(e.PropertyName);
        }
    }
}
