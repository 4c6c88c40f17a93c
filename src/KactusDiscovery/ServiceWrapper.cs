namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Opens a channel to the named service on the application server at address (host:port).
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string address, string service)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + address + "/" + service));
            this.Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
