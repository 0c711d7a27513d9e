/*
 * Raises PropertyChanged so that WPF bindings refresh. The event is first read into a local, so a
 * handler removed between the null check and the call cannot cause a call on null.
 */
using System;
using System.ComponentModel;

namespace RiskSurvPlugin
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
