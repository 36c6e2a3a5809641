// Does the Delphi client's part: connects KNmIcEnt to the app server, logs in and asks for the date and the providers.
// Arguments: host, port, user.
namespace Example
{
	using System;
	using KNmIcEntBD;

	/// <summary>
	/// Only result 0 counts as logged in; any other result comes with txtError, as the empty-user
	/// refusal gives 1.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			KNmIcEnt servidor = new KNmIcEnt();
			servidor.Set_Appserver(args[0], args[1]);
			object datosOUT;
			string txtError;
			int resultado = servidor.ProgramLogin(new object[] { args[2] }, out datosOUT, out txtError);
			Console.WriteLine("ProgramLogin: " + resultado + " " + txtError);
			if (resultado == 0)
			{
				Console.WriteLine("BuscarFechaServidor: " + servidor.BuscarFechaServidor());
				Console.WriteLine("AS_GetProviderNames: " + servidor.AS_GetProviderNames());
			}
			servidor.Dispose();
		}
	}
}
