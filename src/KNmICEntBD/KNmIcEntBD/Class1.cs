/*
 * Exposes a COM-visible object that forwards each call from a COM client to a sessionful WCF
 * service channel and turns the results and errors into forms a COM caller can use. Set_Appserver
 * must run first: it stores the server and port and creates the channel that every other method
 * calls through. ProgramLogin keeps its input so that InicializaServer can rebuild the channel and
 * log in again. Several data methods use that to retry once after a communication failure or
 * timeout. Service faults and other errors reach the caller as COMException, and Dispose closes or
 * aborts the channel.
 */
namespace KNmIcEntBD
{
    using System;
    using System.Runtime.InteropServices;
    
    using System.Net.Security;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.CodeDom.Compiler;
    using KactusDiscovery;
    using System.Security.Cryptography.X509Certificates;
    using KNmIcEntBD.ServiceReference;

    /// <summary>
    /// COM clients create the object through the ProgId, and AutoDual exposes its public methods to
    /// both early-bound and late-bound callers.
    /// </summary>
    [Guid("5C683EE4-3015-4673-AB74-873AB64E9A48"), ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), ProgId("KNmIcEntBD.KNmIcEnt")]
    public class KNmIcEnt : IKNmIcEnt , Midas.IAppServer, IDisposable
	{
		/// <summary>
		/// Null until Set_Appserver runs, so a forwarding call made before then throws
		/// NullReferenceException, which the general catch turns into a COMException.
		/// </summary>
		private IKNmIcEntWCF com;
		/// <summary>
		/// Placed after the exception type name when a timeout ends a call without a retry, and in
		/// several later methods also when a communication failure does.
		/// </summary>
		private string MensajeInactividad= "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
		/// <summary>
		/// g_data_in holds the last ProgramLogin input so InicializaServer can replay it;
		/// g_data_out and g_Txterror only receive that replay's outputs.
		/// </summary>
		private object g_data_in, g_data_out;
		private string g_Txterror;
		/// <summary>
		/// Recorded by Set_Appserver so that InicializaServer can rebuild the channel to the same
		/// endpoint.
		/// </summary>
		private string g_Servidor;
		private string g_Puerto;
        public KNmIcEnt()
		{
			
		}

		/// <summary>
		/// Rebuilds the channel and logs in again with the cached input. ProgramLogin returns 1 on
		/// a login failure and also on its own communication failure or timeout; that result
		/// becomes a COMException with the error text, so the caller's retry does not run.
		/// </summary>
		private void InicializaServer()
		{
			Set_Appserver(g_Servidor, g_Puerto);
			if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
			    throw new System.Runtime.InteropServices.COMException(g_Txterror);
		}
		#region IAppSVR Members

		/// <summary>
		/// A null result becomes DBNull.Value so the COM caller receives a null variant instead of
		/// an empty one.
		/// </summary>
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			try
			{
				object ReturnValue = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (ReturnValue ==null)
					return (System.DBNull.Value);
				else
					return ReturnValue; 
			}
			catch (System.ServiceModel.FaultException e)	
			{
				// FaultException derives from CommunicationException, so this catch has to come
				// first; a fault reported by the service is passed on as its message, with no
				// retry.
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				// One retry on a fresh channel and session. An exception from this second call is
				// not handled by the sibling catches and reaches the COM caller as thrown.
				InicializaServer();
				object ReturnValue = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (ReturnValue == null)
					return (System.DBNull.Value);
				else
					return ReturnValue; 
			}
			catch(TimeoutException ex)
			{
				InicializaServer();
				object ReturnValue= com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (ReturnValue == null)
					return (System.DBNull.Value);
				else
					return ReturnValue; 
			}
			catch(Exception ex)
			{
				// Unexpected errors put their type name directly in front of the message, for
				// example "System.InvalidCastException" followed by its text with no separator.
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}


		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
		{
			// A DBNull Params is first turned into "", so it ends up wrapped as the one-element
			// array {""}. An object array is passed as is, and any other value, such as 5, becomes
			// {5}.
			if (CommandText == null) CommandText="";
			if (Params is System.DBNull) Params= "";
			object[] Parametros;
			if ((Params is object[]) && !(Params is System.DBNull)) // es un Array
				Parametros = (object[])Params;
			else
			{
				Parametros = new object[1];
				Parametros[0] = Params;
			}
			try 
			{
				object ReturnValue= com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
				// After a successful call the caller's Params is reset to ""; whatever the service
				// returns through Parametros is not copied back.
				Params= "";
				return ReturnValue; 
			}
			catch (System.ServiceModel.FaultException e)	
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				// Here both communication failures and timeouts get one retry, using the
				// Parametros that were already normalized before the try.
				InicializaServer();
				object ReturnValue= com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
				Params= "";
				return ReturnValue; 
			}
			catch(TimeoutException ex)
			{
				InicializaServer();

				object ReturnValue= com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
				Params= "";
				return ReturnValue; 
			}
			catch(Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}


		}

		public object AS_DataRequest(string ProviderName, object Data)
		{
			object[] Parametros;
			// Any Data that is not DBNull must be an object array. The cast sits before the try,
			// so another type raises InvalidCastException straight to the caller instead of a
			// COMException.
			if (!(Data is System.DBNull))
				Parametros = (object[])Data;
			else
			{
				Parametros = new object[1];
				Parametros[0]="";
			}
			try
			{
				return(com.AS_DataRequest(ProviderName, Parametros));
			}
			catch (System.ServiceModel.FaultException e)	
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				InicializaServer();
				return(com.AS_DataRequest(ProviderName, Parametros));
			}
			catch(TimeoutException ex)
			{
				// Unlike the two methods above, this one retries only after a communication
				// failure; a timeout is reported with the inactivity message.
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad);
			}
			catch(Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}

		}

		public object AS_GetProviderNames()
		{

			try
			{
				return com.AS_GetProviderNames();
			}
			catch (System.ServiceModel.FaultException e)	
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				InicializaServer();
				return com.AS_GetProviderNames();
			}
			catch(TimeoutException ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad);
			}
			catch(Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}

		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{

			try
			{
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException e)	
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch(TimeoutException ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad);
			}
			catch(Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}

		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			try
			{
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException e)	
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				InicializaServer();
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch(TimeoutException ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad);
			}
			catch(Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// No retry here: a communication failure is reported with just its own message.
		/// </summary>
		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException e)	
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch(TimeoutException ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad);
			}
			catch(Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}

		#endregion

		#region IKConsultas Members

		/// <summary>
		/// Reports communication failures and timeouts by returning 1, with boxed 0 in p_data_out
		/// and the message in p_txtError, instead of throwing; InicializaServer relies on that
		/// return value.
		/// </summary>
		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
		{
			try
			{
				// Cached before the cast, so InicializaServer replays the most recent login input
				// even when this call fails.
				g_data_in=p_data_in;
				object[] pDataIN;

				pDataIN = (object[])p_data_in;

				object[] pDataOUT; 
				int iResult = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
				p_data_out=pDataOUT;
				return iResult;
			}
			catch (System.ServiceModel.FaultException e)	
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				p_data_out=0;
				p_txtError = e.Message;
				return 1;
			}
			catch(TimeoutException ex)
			{
				p_data_out=0;
				p_txtError = ex.Message;
				return 1;
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
		
		}

		/// <summary>
		/// Records the endpoint for later reconnects and replaces com with a new channel from
		/// ServiceWrapper; call it before any other method.
		/// </summary>
		public void Set_Appserver(string pStServidor, string pStPuerto)
		{
			g_Servidor = pStServidor;
			g_Puerto = pStPuerto;
			com = new ServiceWrapper<IKNmIcEntWCF>(pStServidor, pStPuerto).Channel;
		}

		

		#endregion

		#region IKNmIcEnt Members
		public int Generic(object pDataIN, out object pDataOUT)
		{
			object[] arrDataIn;
			// A DBNull input becomes {""}; any other value must be an object array, and this cast
			// is also outside the try.
			if (pDataIN is DBNull)
			{
				arrDataIn = new object[1];
				arrDataIn[0] = "";
			}
			else
			arrDataIn = (object[])pDataIN;
			try
			{
				object[] arrDataOUT; 
				int iResult = com.Generic(arrDataIn, out arrDataOUT);
				pDataOUT = arrDataOUT;
				return iResult;
			}
			catch (System.ServiceModel.FaultException e)	
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				// From here on, methods do not retry; a communication failure is reported as the
				// inactivity message after the exception type name.
				throw new COMException(e.GetType().FullName + MensajeInactividad);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + MensajeInactividad);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}
		public DateTime BuscarFechaServidor()
		{
			try
			{
				return com.BuscarFechaServidor();
			}
			catch (System.ServiceModel.FaultException e)	
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				// These messages put two spaces between the type name and the text, unlike the AS_
				// methods and Generic.
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + MensajeInactividad);
			}
			catch(TimeoutException ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}
		public void ActualizarSalidas(string pStCodProg)
		{
			try
			{
				com.ActualizarSalidas(pStCodProg);
			}
			catch (System.ServiceModel.FaultException e)	
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
			}
			catch(TimeoutException ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad);
			}
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}
		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
		{
			try
			{
				// Here the cast is inside the try, so a pArrPrograma that is not an array surfaces
				// as a COMException starting with System.InvalidCastException.
				object[] arrDataIN = (object[])pArrPrograma;
                object[] arrDataOUT;
				com.BuscarPathProgramaArreglo(arrDataIN, pStParams, pStTipUsua, pStCodUsua, out arrDataOUT);
				pDataOUT = arrDataOUT;
                
			}
			catch (System.ServiceModel.FaultException e)	
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
			}
			catch(TimeoutException ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad);
			}
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}
		public int GenerarRMT(object pDataIN)
		{
			try
			{
				object[] arrDataIN = (object[])pDataIN;
				return com.GenerarRMT(arrDataIN);
			}
			catch (System.ServiceModel.FaultException e)	
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
			}
			catch(TimeoutException ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad);
			}
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public void AsignaEmpresa(object pDataIN)
		{
			try
			{
				object[] arrDataIN = (object[])pDataIN;
				com.AsignaEmpresa(arrDataIN);
			}
			catch (System.ServiceModel.FaultException e)	
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				throw new COMException(e.GetType().FullName + "  " + MensajeInactividad);
			}
			catch(TimeoutException ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad);
			}
			catch(Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
		{
			try
			{
				object[] arrDataIN = (object[])pDataIN;
				object[] arrDataOUT=null;
				int iResult = com.EjecutarSQL(arrDataIN, out arrDataOUT, out pStError);
				pDataOUT = arrDataOUT;
				return iResult;

			}
			catch (System.ServiceModel.FaultException e)	
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				// Locals declared in the try are out of scope in the catch, so the retry repeats
				// the cast and declares the output array again.
				InicializaServer();
				object[] arrDataIN = (object[])pDataIN;
				object[] arrDataOUT=null;
				int iResult = com.EjecutarSQL(arrDataIN, out arrDataOUT, out pStError);
				pDataOUT = arrDataOUT;
				return iResult;
			}
			catch(TimeoutException ex)
			{
				InicializaServer();
				object[] arrDataIN = (object[])pDataIN;
				object[] arrDataOUT=null;
				int iResult = com.EjecutarSQL(arrDataIN, out arrDataOUT, out pStError);
				pDataOUT = arrDataOUT;
				return iResult;
			}
				
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}
		#endregion



		#region MembersService Members
		private void OnChannelFaulted(object sender, EventArgs e)
		{


		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// A faulted channel is aborted because calling Close on a faulted WCF channel throws;
		/// otherwise Close ends the session. The casts assume the channel from ServiceWrapper also
		/// implements IClientChannel.
		/// </summary>
		public void Dispose()
		{
			if (this.com != null)
				if (((IClientChannel)(this.com)).State == CommunicationState.Faulted)
					((IClientChannel)(this.com)).Abort();
				else
					((IClientChannel)(this.com)).Close();

		}

		#endregion
	}
}
