/*
 * Holds a file path and its processing state for data binding; only a changed State raises
 * PropertyChanged, so bound views refresh, while FilePath changes raise nothing.
 */
using System.ComponentModel;

namespace PdfSafeClientGui
{
    public class Task : INotifyPropertyChanged
    {
        private string state;

        public string FilePath { set; get; }

        public string State 
        {
            set 
            { 
                if(state != value)
                {
                    state = value;
                    OnPropertyChanged("State");
                }
            }

            get
            {
                return state;
            }
        }

         public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means an unsubscribe between the null check and the call
            // cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }

        }
    }
}
