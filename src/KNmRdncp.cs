/*
 * Exposes a WCF client to COM callers. Each public method turns COM-style arguments (DBNull,
 * untyped object) into the object[] shapes of IKNmRdncpWCF, calls the channel and turns WCF errors
 * into COMException. Set_Appserver must run first to create the channel, and ProgramLogin stores
 * its input so InicializaServer can rebuild the channel and log in again. Because the contract
 * requires a session, a rebuilt channel is a fresh session, so the login is replayed before any
 * retry. Recovery differs by method: some reconnect and retry once on communication errors or
 * timeouts, some report SessionExpiredMessage, and AS_Execute never retries.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery; 

namespace KNmRdncpBD
{
    /// <summary>
    /// AutoDual exposes the class's own public methods to early- and late-bound COM clients
    /// alongside IAppServerProxy, and the GUID and ProgId fix its registration identity.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("1698A059-A84B-4108-B31F-8D5F2BA04AAF")]
    [ProgId("KNmRdncpBD.KNmRdncp")]
    public class KNmRdncp : IAppServerProxy, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Appended to the exception type name when a call reports a timeout or lost connection
        /// instead of retrying, e.g. "System.TimeoutException" followed directly by this text.
        /// </summary>
        string SessionExpiredMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Null until Set_Appserver runs and replaced on every reconnect, so no other reference to
        /// the channel should be kept.
        /// </summary>
        private ServiceReference.IKNmRdncpWCF com;

        // Variables de estado.
        private object g_data_in;
        /// <summary>
        /// Receives the data output of a login replayed by InicializaServer; nothing else reads it.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Error text of the replayed login, used as the COMException message when that login
        /// returns 1.
        /// </summary>
        private string g_Txterror;

        // Variables para direcciones de appserver
        private string g_address;
        /// <summary>
        /// Second argument of the last Set_Appserver call, reused with g_address when the channel
        /// is rebuilt.
        /// </summary>
        private string g_serviceName;

        // Clase para controlar la conexion. 
        public KNmRdncp()
        {

        }

        #region Metodos_Privados

        /// <summary>
        /// Vuelve a crear el canal con el appserver y repite el login con los datos guardados.
        /// </summary>
        private void InicializaServer()
        {
            // Aborts the current channel and builds a new one from the stored values, which are
            // null if Set_Appserver never ran.
            Set_Appserver(g_address, g_serviceName);
            // Replays the last login input. A result of 1 is a failed login, which a communication
            // error or timeout inside the login also returns.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                // Thrown from inside the caller's catch handler, so the retry after
                // InicializaServer never runs on a channel whose login failed.
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        #endregion

        #region Implementación_Interfaz_IAppServer

        /// <summary>
        /// Sends the delta and, on a communication error or timeout, reconnects and retries once.
        /// The retry runs inside the catch block, so if it fails again that exception reaches the
        /// COM caller as thrown, not wrapped.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object vResult;
            // FaultException derives from CommunicationException, so its handler must stay above
            // that one; a SOAP fault from the service is reported as is and never triggers a
            // reconnect. TimeoutException is separate from both.
            try
            {
                vResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, which COM interop marshals as a VARIANT null
                // rather than an empty variant.
                if (vResult == null)
                {
                    return DBNull.Value;
                }
                return vResult;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                vResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (vResult == null)
                {
                    return DBNull.Value;
                }
                return vResult;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                vResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (vResult == null)
                {
                    return DBNull.Value;
                }
                return vResult;
            }
            catch (Exception ex)
            {
                // Any other exception is reported as its full type name directly followed by its
                // message, with no separator.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// A null CommandText becomes an empty string and Params always reaches the service as
        /// object[]. On success Params is overwritten with an empty string, so values the service
        /// returns through llParams are not passed back.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            // A DBNull is first turned into "", so the wrapping below sends { "" } rather than a
            // DBNull.
            if (Params is DBNull)
            {
                Params = "";
            }

            object[] llParams;
            // An array is passed through unchanged; any single value, e.g. 5, is wrapped as { 5 }.
            if (Params is object[])
            {
                llParams = (object[])Params;
            }
            else
            {
                llParams = new object[1];
                llParams[0] = Params;
            }

            object vResult;
            try
            {
                vResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref llParams, ref OwnerData);
                Params = "";
                return vResult;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                vResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref llParams, ref OwnerData);
                Params = "";
                return vResult;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                vResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref llParams, ref OwnerData);
                Params = "";
                return vResult;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Reconnects and retries once only on communication errors; a timeout is reported with
        /// SessionExpiredMessage and no retry.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            // Declared outside the try so the CommunicationException handler can resend the same
            // array.
            object[] llArgs = null;
            try
            {
                // Any non-DBNull Data must already be an object[]; another type fails the cast and
                // is reported through the last handler as System.InvalidCastException.
                if (!(Data is DBNull))
                {
                    llArgs = (object[])Data;
                }
                else
                {
                    // DBNull is sent as a one-element array holding an empty string.
                    llArgs = new object[1];
                    llArgs[0] = "";
                }

                return com.AS_DataRequest(ProviderName, llArgs);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                return com.AS_DataRequest(ProviderName, llArgs);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same recovery as AS_DataRequest: one reconnect and retry on a communication error,
        /// SessionExpiredMessage on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Passes its arguments through unchanged, with the same recovery as AS_DataRequest.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Passes its arguments through unchanged, with the same one-retry recovery as
        /// AS_GetProviderNames.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Never reconnects or retries: a communication error is reported with its own message and
        /// a timeout with SessionExpiredMessage, so the command is sent at most once per call.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        #region Implementación_Interfaz_IAppServerProxy

        /// <summary>
        /// Builds a new channel each time it is called. The previous channel is aborted, since it
        /// may have failed and a failed channel throws on Close.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            // Stored before the channel is built, so InicializaServer reuses these values even if
            // building the channel throws.
            g_address = valueA;
            g_serviceName = valueB;

            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }

            // Only the Channel of the ServiceWrapper is kept; the wrapper itself is not held.
            com = new ServiceWrapper<ServiceReference.IKNmRdncpWCF>(valueA, valueB).Channel;
        }

        /// <summary>
        /// Remembers the input so InicializaServer can log in again. Communication errors and
        /// timeouts return 1, a failed login, with the message in p_txtError; they are not thrown.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call, so whatever was last passed in is what
                // InicializaServer replays.
                g_data_in = p_data_in;
                // p_data_in must be an object[]; a DBNull or other value fails this cast and
                // surfaces as a COMException from the last handler.
                object[] llArgs = (object[])p_data_in;
                object[] llOut;
                int vResult = com.ProgramLogin(llArgs, out llOut, out p_txtError);
                p_data_out = llOut;
                return vResult;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // On this path the data output is the boxed integer 0, not an array.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        #endregion
        #region Generales

        /// <summary>
        /// A DBNull input is sent as { "" }. No reconnect is attempted, and both communication
        /// errors and timeouts are reported with SessionExpiredMessage, leaving the channel as it
        /// is.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] llArgs;
            try
            {
                if (pDataIN is DBNull)
                {
                    llArgs = new object[1];
                    llArgs[0] = "";
                }
                else
                {
                    llArgs = (object[])pDataIN;
                }

                object[] llOut;
                int vResult = com.Generic(llArgs, out llOut);
                pDataOUT = llOut;
                return vResult;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Returns the server's date and time as sent by the service; errors follow the no-retry
        /// pattern of Generic, with two spaces between the type name and the text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards the code unchanged; same error handling as BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pArrPrograma must be an object[]; the service's object[] output is handed back through
        /// pDataOUT as an untyped object for COM.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] llArgs = (object[])pArrPrograma;
                object[] llOut;
                com.BuscarPathProgramaArreglo(llArgs, pStParams, pStTipUsua, pStCodUsua, out llOut);
                pDataOUT = llOut;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pDataIN must be an object[]; unlike Generic, DBNull is not mapped and fails the cast.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] llArgs = (object[])pDataIN;
                return com.GenerarRMT(llArgs);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Same cast rule as GenerarRMT; nothing is returned.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] llArgs = (object[])pDataIN;
                com.AsignaEmpresa(llArgs);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Reconnects and retries once, in the same way as AS_ApplyUpdates. pDataIN is cast again
        /// inside each handler, since the compiler does not take llArgs as assigned in a catch block.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] llArgs;
            object[] llOut;
            int vResult;

            try
            {
                llArgs = (object[])pDataIN;
                vResult = com.EjecutarSQL(llArgs, out llOut, out pStError);
                pDataOUT = llOut;
                return vResult;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // If the replayed login returns 1, InicializaServer throws and the query is not
                // resent.
                InicializaServer();

                llArgs = (object[])pDataIN;
                vResult = com.EjecutarSQL(llArgs, out llOut, out pStError);
                pDataOUT = llOut;
                return vResult;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                llArgs = (object[])pDataIN;
                vResult = com.EjecutarSQL(llArgs, out llOut, out pStError);
                pDataOUT = llOut;
                return vResult;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Closes the channel unless it is faulted, in which case Abort is used because Close on a
        /// faulted WCF channel throws. Does nothing if Set_Appserver was never called.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                    return;
                }
                channel.Close();
            }
        }
    }
}
