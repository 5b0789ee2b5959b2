/*
 * COM-visible contract with a fixed GUID: Set_Appserver picks the server, ProgramLogin logs in,
 * and the Generales operations then run over that connection.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmRdncpBD
{
    [ComVisible(true)]
    [Guid("DA5F78AE-29BC-4846-98B9-5F2E45C39F8D")]
    public interface IAppServerProxy
    {     
        
        /// <summary>
        /// Must be called before any other member, since it creates the channel they all use.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        #region Generales
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        #endregion        
    }
}
