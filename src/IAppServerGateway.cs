/*
 * Declares the COM contract for a gateway object: Set_Appserver points it at a service endpoint,
 * ProgramLogin opens the session, and the other operations pass variant payloads through and
 * return status codes, out data or error text.
 */
namespace KNmPPtECBD
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The fixed Guid identifies this interface to COM clients, so changing it or reordering
    /// members breaks clients built against the current layout.
    /// </summary>
    [Guid("8FA5C2DC-1868-4FC5-8783-AEAD67D596CE"), ComVisible(true)]
    public interface IAppServerGateway
    {
        void Set_Appserver(string address, string service);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);
        int BorrarSimulacion(object pDataIn, out object pDataOut, ref string pStError);
        int GrabarSimulacion(object pDataIn, out object pDataOut, ref string pStError);
    }
}
