/*
 * Declares the COM interface that KNmIcEnt implements: endpoint setup, login and the application
 * calls, with arrays typed as object so they cross COM as variants.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmIcEntBD
{
    [Guid("9900B1FB-1C0D-441A-A15C-B2F8D1B07926"), ComVisible(true)]
    public interface IKNmIcEnt
	{
		void Set_Appserver(string pStServidor,string pStPuerto);
		/// <summary>
		/// p_data_in must hold an object array.
		/// </summary>
		int ProgramLogin(object p_data_in, out object p_data_out ,out string p_txtError);

		int Generic(object pDataIN, out object pDataOUT);
		DateTime BuscarFechaServidor();
		void ActualizarSalidas(string pStCodProg);
		void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

		int GenerarRMT(object pDataIN);
		void AsignaEmpresa(object pDataIN);
		int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
		
	}
}
