namespace KactusDiscovery
{
	using System.ServiceModel;

	// Abre el canal del contrato T con el servidor de aplicaciones en pStServidor y pStPuerto.
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		public ServiceWrapper(string pStServidor, string pStPuerto)
		{
			// The path is the contract's type name, so the server's endpoint must use that same
			// name.
			ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
				new EndpointAddress("net.tcp://" + pStServidor + ":" + pStPuerto + "/" + typeof(T).Name));
			Channel = factory.CreateChannel();
		}
	}
}
