namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Opens a channel to the service named valueB on the application server at valueA (host:port).
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            this.Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
