namespace KactusDiscovery
{
	using System.ServiceModel;

	// Abre el canal del contrato T con el servidor de aplicaciones en valueA (host) y valueB (puerto).
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		public ServiceWrapper(string valueA, string valueB)
		{
			ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
				new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name));
			Channel = factory.CreateChannel();
		}
	}
}
