// Plain stand-in for the Kactus application server, which can't be had here: it serves the
// IKNmIcEntWCF contract over net.tcp and answers from what it is sent.
namespace KNmIcEntWCF
{
	using System;
	using System.Collections.Concurrent;
	using System.Linq;
	using System.ServiceModel;
	using System.Text;
	using System.Threading;
	using KNmIcEntBD.ServiceReference;

	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class ServidorKactus : IKNmIcEntWCF
	{
		private static readonly ConcurrentDictionary<string, byte[]> Paquetes = new ConcurrentDictionary<string, byte[]>();
		private string usuario;
		private object empresa;

		public static ServiceHost Abrir(int puerto)
		{
			ServiceHost host = new ServiceHost(typeof(ServidorKactus));
			host.AddServiceEndpoint(typeof(IKNmIcEntWCF), new NetTcpBinding(SecurityMode.None),
				"net.tcp://localhost:" + puerto + "/" + typeof(IKNmIcEntWCF).Name);
			host.Open();
			return host;
		}

		public static void Main(string[] args)
		{
			Abrir(int.Parse(args[0]));
			Console.WriteLine("Servidor Kactus escuchando en el puerto " + args[0]);
			Thread.Sleep(Timeout.Infinite);
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			Paquetes[ProviderName] = (byte[])Delta;
			ErrorCount = 0;
			return null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			byte[] paquete;
			if (!Paquetes.TryGetValue(ProviderName, out paquete))
				throw new FaultException("Proveedor desconocido: " + ProviderName);
			RecsOut = Encoding.UTF8.GetString(paquete).TrimEnd('\n').Split('\n').Length;
			return paquete;
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			return Data[0];
		}

		public object AS_GetProviderNames()
		{
			return string.Join(",", Paquetes.Keys.OrderBy(n => n));
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			return OwnerData;
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			return Row;
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			OwnerData = CommandText;
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			pDataOUT = null;
			pStError = "";
			if (string.IsNullOrEmpty(pDataIN[0] as string))
			{
				pStError = "Usuario vacío: no se puede ingresar";
				return 1;
			}
			usuario = (string)pDataIN[0];
			pDataOUT = new object[] { usuario };
			return 0;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			pDataOUT = pDataIN;
			return 0;
		}

		public DateTime BuscarFechaServidor()
		{
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			Console.WriteLine("Salida del programa " + pStCodProg + " por " + usuario);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			pDataOUT = pArrPrograma;
		}

		public int GenerarRMT(object[] pDataIN)
		{
			return pDataIN.Length;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			empresa = pDataIN[0];
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			pDataOUT = null;
			pStError = "";
			if (string.IsNullOrEmpty(pDataIN[0] as string))
			{
				pStError = "Sentencia SQL vacía";
				return 1;
			}
			pDataOUT = new object[] { empresa, pDataIN[0] };
			return 0;
		}
	}
}
