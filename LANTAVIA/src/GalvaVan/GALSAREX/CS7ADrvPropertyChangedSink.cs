using S7ACallback;

namespace GalvaVan.GALSAREX
{
    /// <summary>
    /// Sink the service advises at the S7A driver (CS7ADrv.ConnectToPropertyChangeSink); each
    /// notification of the driver is raised as ServerObjectPropertyChanged.
    /// </summary>
    public class CS7ADrvPropertyChangedSink : ICSDrvInterfaceLib.IPropertyChangeSink
    {
        public event ServerObjectPropertyChangedEventHandler ServerObjectPropertyChanged;

        public void PropertyChanged(uint operation, string objectName)
        {
            ServerObjectPropertyChangedEventHandler handler = ServerObjectPropertyChanged;
            if (handler != null)
            {
                handler(this, new ServerObjectPropertyChangedEventArgs(operation, objectName));
            }
        }
    }
}
