using System.ServiceModel;
namespace KactusDiscovery
{
    // Canal de sesión hacia el servicio valueB publicado en la dirección base valueA del servidor de aplicaciones.
    public class ServiceWrapper<T>
    {
        public T Channel { get; }

        public ServiceWrapper(string valueA, string valueB)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), new EndpointAddress(valueA + valueB));
            Channel = factory.CreateChannel();
        }
    }
}
