/*
 * Each test runs KNmIcEnt clients against the ServidorKactus stub on a loopback port and checks
 * every call against what the stub sends back: echoed values, stored provider packets, counts and
 * error codes. ServidorFixture opens one host on a free port, and every client connects through
 * Set_Appserver and then ProgramLogin. Server faults, calls after Dispose and calls before
 * Set_Appserver are all expected to reach the caller as COMException. One test restarts its own
 * host to check that a dropped session logs in again with the user first sent.
 */
namespace KNmIcEntBD.Tests
{
	using System;
	using System.Net;
	using System.Net.Sockets;
	using System.Runtime.InteropServices;
	using System.ServiceModel;
	using System.Text;
	using KNmIcEntWCF;
	using Xunit;

	public class ServidorFixture : IDisposable
	{
		/// <summary>
		/// The field initializer runs before the constructor body, so the port is known when Abrir
		/// is called.
		/// </summary>
		public readonly int Puerto = PuertoLibre();
		public readonly ServiceHost Host;

		public ServidorFixture()
		{
			Host = ServidorKactus.Abrir(Puerto);
		}

		public static int PuertoLibre()
		{
			// Port 0 lets the OS choose an unused port; the listener is stopped at once so that
			// the host can bind to that port.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int puerto = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return puerto;
		}

		public void Dispose()
		{
			// Abort closes the host at once, without waiting for open client sessions to end.
			Host.Abort();
		}
	}

	/// <summary>
	/// xUnit builds one ServidorFixture for the whole class, so all these tests share one host; the
	/// stub's provider packets are also held in a static dictionary shared by every host in the
	/// process.
	/// </summary>
	public class KNmIcEntTests : IClassFixture<ServidorFixture>
	{
		private readonly int puerto;

		public KNmIcEntTests(ServidorFixture servidor)
		{
			puerto = servidor.Puerto;
		}

		/// <summary>
		/// The client is returned even when login fails, so the caller owns it and must dispose it;
		/// resultado holds the ProgramLogin code.
		/// </summary>
		private static KNmIcEnt Conectar(int puerto, string usuario, out int resultado, out object datosOUT, out string txtError)
		{
			KNmIcEnt cliente = new KNmIcEnt();
			cliente.Set_Appserver("localhost", puerto.ToString());
			resultado = cliente.ProgramLogin(new object[] { usuario }, out datosOUT, out txtError);
			return cliente;
		}

		private KNmIcEnt Conectar()
		{
			int resultado;
			object datosOUT;
			string txtError;
			return Conectar(puerto, "mlopez", out resultado, out datosOUT, out txtError);
		}

		[Fact]
		public void ProgramLogin_AcceptsUserAndRefusesEmptyOne()
		{
			int resultado;
			object datosOUT;
			string txtError;
			using (Conectar(puerto, "mlopez", out resultado, out datosOUT, out txtError))
				Assert.Equal(0, resultado);
			// The out value stays set after the using block has disposed the client.
			Assert.Equal(new object[] { "mlopez" }, (object[])datosOUT);

			using (Conectar(puerto, "", out resultado, out datosOUT, out txtError))
				Assert.Equal(1, resultado);
			Assert.Contains("vacío", txtError);
		}

		[Fact]
		public void ProviderData_StoredPacketComesBackWithItsRecords()
		{
			using (KNmIcEnt cliente = Conectar())
			{
				// The stub trims the final newline and splits on the others, so
				// "1;Ana\n2;Luis\n3;Eva\n" gives 3 records.
				byte[] paquete = Encoding.UTF8.GetBytes("1;Ana\n2;Luis\n3;Eva\n");
				int errores;
				object ownerData = null;
				// The stub returns null, so the client is expected to hand that back as
				// DBNull.Value.
				Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates("dspEmpleados", paquete, 0, out errores, ref ownerData));
				Assert.Equal(0, errores);

				int recsOut;
				object parametros = "x";
				Assert.Equal(paquete, (byte[])cliente.AS_GetRecords("dspEmpleados", -1, out recsOut, 0, "", ref parametros, ref ownerData));
				Assert.Equal(3, recsOut);
				// Contains is used because other tests may have stored providers in the same
				// shared dictionary.
				Assert.Contains("dspEmpleados", ((string)cliente.AS_GetProviderNames()).Split(','));
			}
		}

		[Fact]
		public void ProviderRequests_BringBackWhatTheySent()
		{
			using (KNmIcEnt cliente = Conectar())
			{
				object ownerData = "propio";
				Assert.Equal("propio", cliente.AS_GetParams("dspEmpleados", ref ownerData));
				Assert.Equal("fila", cliente.AS_RowRequest("dspEmpleados", "fila", 1, ref ownerData));
				// The stub returns Data[0], which is 7 here.
				Assert.Equal(7, cliente.AS_DataRequest("dspEmpleados", new object[] { 7 }));
				object parametros = "";
				cliente.AS_Execute("dspEmpleados", "DELETE FROM empleados", ref parametros, ref ownerData);
				// The stub writes CommandText into OwnerData, and that value comes back through
				// the ref argument.
				Assert.Equal("DELETE FROM empleados", ownerData);
			}
		}

		[Fact]
		public void Generic_EchoesData()
		{
			object datosOUT;
			using (KNmIcEnt cliente = Conectar())
				Assert.Equal(0, cliente.Generic(new object[] { "a", 2 }, out datosOUT));
			Assert.Equal(new object[] { "a", 2 }, (object[])datosOUT);
		}

		[Fact]
		public void BuscarFechaServidor_ReturnsServerClock()
		{
			using (KNmIcEnt cliente = Conectar())
				Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
		}

		[Fact]
		public void ActualizarSalidas_Runs()
		{
			using (KNmIcEnt cliente = Conectar())
				cliente.ActualizarSalidas("NM001");
		}

		[Fact]
		public void BuscarPathProgramaArreglo_ReturnsThePrograms()
		{
			object datosOUT;
			using (KNmIcEnt cliente = Conectar())
				cliente.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "", "A", "mlopez", out datosOUT);
			Assert.Equal(new object[] { "NM001", "NM002" }, (object[])datosOUT);
		}

		[Fact]
		public void GenerarRMT_ReturnsServerResult()
		{
			using (KNmIcEnt cliente = Conectar())
				Assert.Equal(3, cliente.GenerarRMT(new object[] { "a", "b", "c" }));
		}

		[Fact]
		public void EjecutarSQL_RunsForAssignedCompanyAndRefusesEmptyStatement()
		{
			using (KNmIcEnt cliente = Conectar())
			{
				// The stub keeps the company on the session's own instance, so EjecutarSQL in the
				// same session sees it.
				cliente.AsignaEmpresa(new object[] { "EMP01" });
				object datosOUT;
				string txtError;
				Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out datosOUT, out txtError));
				Assert.Equal(new object[] { "EMP01", "SELECT 1" }, (object[])datosOUT);

				Assert.Equal(1, cliente.EjecutarSQL(new object[] { "" }, out datosOUT, out txtError));
				Assert.Contains("vacía", txtError);
			}
		}

		[Fact]
		public void Dispose_ClosesTheChannel()
		{
			KNmIcEnt cliente = Conectar();
			cliente.Dispose();
			Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
		}

		[Fact]
		public void Fault_ReachesCallerAsComException()
		{
			int recsOut;
			object parametros = "", ownerData = null;
			using (KNmIcEnt cliente = Conectar())
			{
				COMException e = Assert.Throws<COMException>(() => cliente.AS_GetRecords("dspNoExiste", -1, out recsOut, 0, "", ref parametros, ref ownerData));
				Assert.Contains("dspNoExiste", e.Message);
			}
		}

		[Fact]
		public void DroppedSession_LogsInAgainWithSavedData()
		{
			// The test uses its own host so that aborting it leaves the shared fixture host
			// running.
			int puertoPropio = ServidorFixture.PuertoLibre();
			ServiceHost host = ServidorKactus.Abrir(puertoPropio);
			int resultado;
			object datosOUT;
			string txtError;
			KNmIcEnt bueno = Conectar(puertoPropio, "mlopez", out resultado, out datosOUT, out txtError);
			KNmIcEnt malo = Conectar(puertoPropio, "", out resultado, out datosOUT, out txtError);
			host.Abort();
			// The new host has new per-session instances with no user and no company, so both
			// clients must open new sessions.
			host = ServidorKactus.Abrir(puertoPropio);
			try
			{
				Assert.Equal(0, bueno.EjecutarSQL(new object[] { "SELECT 1" }, out datosOUT, out txtError));
				// Only the statement is checked, because the new session has no company assigned.
				Assert.Equal("SELECT 1", ((object[])datosOUT)[1]);

				// Logging in again with the saved empty user fails, and that failure is expected
				// to surface as an exception that carries the server's text.
				COMException e = Assert.Throws<COMException>(() => malo.EjecutarSQL(new object[] { "SELECT 1" }, out datosOUT, out txtError));
				Assert.Contains("Usuario vacío", e.Message);

				host.Abort();
				// With no host listening, login is expected to return 1 rather than throw.
				Assert.Equal(1, bueno.ProgramLogin(new object[] { "mlopez" }, out datosOUT, out txtError));
			}
			finally
			{
				bueno.Dispose();
				malo.Dispose();
				host.Abort();
			}
		}

		[Fact]
		public void DBNullInputs_AreSentAsEmptyText()
		{
			using (KNmIcEnt cliente = Conectar())
			{
				object datosOUT;
				cliente.Generic(DBNull.Value, out datosOUT);
				// A DBNull passed in place of the input array is expected to reach the stub as a
				// one-item array holding an empty string.
				Assert.Equal(new object[] { "" }, (object[])datosOUT);
				Assert.Equal("", cliente.AS_DataRequest("dspEmpleados", DBNull.Value));

				int errores, recsOut;
				object ownerData = null;
				cliente.AS_ApplyUpdates("dspNulos", Encoding.UTF8.GetBytes("1"), 0, out errores, ref ownerData);
				object parametros = DBNull.Value;
				Assert.NotNull(cliente.AS_GetRecords("dspNulos", -1, out recsOut, 0, null, ref parametros, ref ownerData));
				// The stub leaves Params untouched, so the value seen here is what the client sent
				// in place of DBNull.
				Assert.Equal("", parametros);
			}
		}

		[Fact]
		public void CallBeforeSetAppserver_ThrowsComException()
		{
			object datosOUT;
			string txtError;
			// No Set_Appserver call was made, so the client has no server to reach.
			Assert.Throws<COMException>(() => new KNmIcEnt().ProgramLogin(new object[] { "mlopez" }, out datosOUT, out txtError));
		}
	}
}
