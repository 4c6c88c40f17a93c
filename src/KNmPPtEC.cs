/*
 * Exposes a COM-visible object that forwards each call to a sessionful WCF service channel and
 * hands the outcome back in a form a COM client can use. Set_Appserver must run first to build the
 * channel and record the endpoint, and ProgramLogin records the login payload; together these let
 * the private InicializaServer rebuild the channel and log in again after a communication or
 * timeout failure. Every public method turns a FaultException into a COMException carrying the
 * fault text, but communication and timeout failures are handled per operation: some reconnect and
 * retry once, some reconnect and rethrow, some return 0 with an error string, and the rest just
 * rethrow. Variant arguments arrive as object and are cast to object[] before they cross the wire,
 * with DBNull replaced by a one-element array in some methods.
 */
namespace KNmPPtECBD
{
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using KactusDiscovery;

    /// <summary>
    /// AutoDual publishes a class interface for both early- and late-bound COM clients, and the
    /// ProgId lets clients create the object by name; the AS_ methods are not members of
    /// IAppServerGateway.
    /// </summary>
    [ComVisible(true), Guid("5346D2FC-000E-4192-8C2A-8AF74F220752"), ClassInterface(ClassInterfaceType.AutoDual), ProgId("KNmPPtECBD.KNmPPtEC")]
    public class KNmPPtEC : IAppServerGateway, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs, and every forwarding method dereferences it, so
        /// Set_Appserver must precede any other call.
        /// </summary>
        private ServiceReference.IKNmPPtECWCF com;
        /// <summary>
        /// Last payload passed to ProgramLogin, replayed by InicializaServer whenever the session
        /// is rebuilt.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// These two receive the outputs of the replayed login inside InicializaServer; g_Txterror
        /// becomes the COMException text when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint arguments kept from the last Set_Appserver call so InicializaServer can build
        /// an identical channel.
        /// </summary>
        private string g_address;
        private string g_service;
        /// <summary>
        /// User-facing text appended after the exception type name on communication or timeout
        /// failures; most methods put two spaces between them, while the AS_ methods and Generic
        /// put none.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Pass-through. On a communication or timeout failure the session is rebuilt but the
        /// delta is not resent, since the server may have applied it before the failure.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object obj3;
            try
            {
                obj3 = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj3 == null)
                {
                    // A null result is returned as DBNull.Value so the COM caller receives a Null
                    // variant rather than an empty one.
                    return DBNull.Value;
                }
                return obj3;
            }
            catch (FaultException exception)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // before the CommunicationException one; that order is what keeps service faults
                // from triggering a reconnect.
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                // If the replayed login returns 1, its error text is thrown here instead of the
                // communication message below.
                this.InicializaServer();
                throw new COMException(exception2.Message);
            }
            catch (TimeoutException exception3)
            {
                // TimeoutException is not a CommunicationException, so it needs its own clause;
                // the message is the type name followed directly by Message.
                this.InicializaServer();
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                // Any other error inside the try, such as a runtime failure in the call, is
                // reported as its type name joined to its message.
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        /// <summary>
        /// Normalizes the COM arguments into the array form the contract needs, then reads from the
        /// service; on a communication or timeout failure it reconnects and repeats the read once.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object obj2;
            object obj3;
            object obj4;
            object[] obj5;
            // A null CommandText is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }
            // Params is reduced to an object[]: DBNull first becomes an empty string, and every
            // non-array value is wrapped as a one-element array. For example DBNull gives { "" },
            // 5 gives { 5 }, and an object[] of two values is sent unchanged.
            if (Params is DBNull)
            {
                Params = "";
            }
            if ((Params is object[]) && !(Params is DBNull))
            {
                obj5 = (object[]) Params;
            }
            else
            {
                obj5 = new object[] { Params };
            }
            try
            {
                obj2 = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obj5, ref OwnerData);
                // After success the caller's Params is overwritten with an empty string, so any
                // parameter values the service returns through obj5 are not handed back.
                Params = "";
                return obj2;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                // The retry sits inside the catch clause, so an exception from this second attempt
                // leaves the method as is, without being turned into a COMException.
                obj3 = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obj5, ref OwnerData);
                Params = "";
                return obj3;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                // Timeouts get the same single reconnect and retry as communication failures.
                obj4 = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obj5, ref OwnerData);
                Params = "";
                return obj4;
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] data;
            // DBNull is sent as { "" }; any other value must be an object[], since this cast runs
            // before the try block.
            if (!(Data is DBNull))
            {
                data = (object[]) Data;
            }
            else
            {
                data = new object[] { "" };
            }
            try
            {
                return this.com.AS_DataRequest(ProviderName, data);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // Only a communication failure is retried here; a timeout is reported without
                // reconnecting.
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, data);
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // Same pattern as AS_DataRequest: one reconnect and retry on a communication
                // failure, none on a timeout.
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // Again only communication failures reconnect and retry, and an exception from the
                // retry escapes unconverted.
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // The Row variant is passed through as received, with no DBNull handling or array
                // cast.
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // Unlike the other AS_ methods, no failure here reconnects or retries, and a
                // communication failure is reported with its own message only.
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                int retVal;
                // Stored before the cast and the call, so InicializaServer replays this exact
                // payload on every later reconnect, even when this login fails.
                this.g_data_in = p_data_in;
                object[] pDataIN = (object[]) p_data_in;
                object[] pDataOUT = null;
                 
                retVal = this.com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);

                p_data_out = pDataOUT;
                return retVal;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                // Communication and timeout failures are reported in-band: the out data becomes
                // the integer 0, the error text is the exception message and the result is 0,
                // which InicializaServer does not treat as a failed login since it only checks for
                // 1.
                p_data_out = 0;
                p_txtError = exception2.Message;
                return 0;
            }
            catch (TimeoutException exception3)
            {
                p_data_out = 0;
                p_txtError = exception3.Message;
                return 0;
            }
            catch (Exception exception4)
            {
                // Here the type name is not prefixed, unlike the other methods' general handler.
                throw new COMException(exception4.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] data;
            // DBNull becomes { "" }; any other value must be an object[], since this cast runs
            // before the try block.
            if (pDataIN is DBNull)
            {
                data = new object[] { "" };
            }
            else
            {
                data = (object[]) pDataIN;
            }
            try
            {
                int retval;
                object[] @out;
                retval = this.com.Generic(data, out @out);
                pDataOUT = @out;
                return retval;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                // No reconnect for either failure; both report the type name followed by Message.
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                // A failure never produces a default date: every catch clause throws a
                // COMException.
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // No retry on any failure; a lost session surfaces as a COMException carrying the
                // type name and Message.
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] @out = null;
                // The array cast is inside the try, so a non-array argument surfaces as a
                // COMException whose text names InvalidCastException.
                object[] arrPrograma = (object[]) pArrPrograma;
                this.com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out @out);

                // The out array is assigned only after the service call succeeds; every failure
                // path throws instead.
                pDataOUT = @out;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                int retval;
                object[] data = (object[]) pDataIN;
                // The integer result is passed through unchanged, and any failure, including a
                // lost session, throws without reconnecting.
                retval = this.com.GenerarRMT(data);
                return retval;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] data = (object[]) pDataIN;
                // Nothing is returned, so a caller learns of a failure only through the
                // COMException.
                this.com.AsignaEmpresa(data);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// A communication or timeout failure triggers one re-login but no resend, since the
        /// statement may have run on the server already before the failure.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] @out;
            int retval;
            try
            {
                object[] data = (object[]) pDataIN;
                // The out values are assigned only on success; every catch clause here throws, so
                // COM callers never receive partial output.
                retval = this.com.EjecutarSQL(data, out @out, out pStError);
                pDataOUT = @out;
                return retval;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                // If the replayed login returns 1, its error text is thrown here instead of the
                // message below.
                this.InicializaServer();
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                this.InicializaServer();
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                int retval;
                object[] data = (object[]) pDataIn;
                object[] @out;
                // Unlike its neighbours, this method reports communication and timeout failures
                // in-band rather than throwing.
                retval = this.com.Procesar(data, out @out, out pStError);
                pDataOut = @out;
                return retval;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                // Same in-band reporting as ProgramLogin: 0 as both result and out data, the
                // exception message as error text, and no reconnect.
                pDataOut = 0;
                pStError = exception2.Message;
                return 0;
            }
            catch (TimeoutException exception3)
            {
                pDataOut = 0;
                pStError = exception3.Message;
                return 0;
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// A communication or timeout failure triggers one re-login and resend.
        /// </summary>
        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            object[] @out;
            int retval;
            try
            {
                object[] data = (object[]) pDataIn;
                retval = this.com.Progreso(data, out @out, out pStError);
                pDataOut = @out;
                return retval;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                // pDataIn is cast again because the data local is scoped to the try block; as in
                // AS_GetRecords, an exception from this retry escapes unconverted.
                retval = this.com.Progreso((object[]) pDataIn, out @out, out pStError);
                pDataOut = @out;
                return retval;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                retval = this.com.Progreso((object[]) pDataIn, out @out, out pStError);
                pDataOut = @out;
                return retval;
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + exception2.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public int BorrarSimulacion(object pDataIn, out object pDataOut, ref string pStError)
        {
            try
            {
                int retval;
                object[] data = (object[]) pDataIn;
                object[] @out;
                // pStError is ref, so the caller's text is sent to the service and may come back
                // changed.
                retval = this.com.BorrarSimulacion(data, out @out, ref pStError);
                pDataOut = @out;
                return retval;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public int GrabarSimulacion(object pDataIn, out object pDataOut, ref string pStError)
        {
            try
            {
                int retval;
                object[] data = (object[]) pDataIn;
                object[] @out;
                // Same contract as BorrarSimulacion, with no reconnect on failure.
                retval = this.com.GrabarSimulacion(data, out @out, ref pStError);
                pDataOut = @out;
                return retval;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// Rebuilds the channel from the stored endpoint and replays the stored login, throwing the
        /// login's error text when the result is 1. Any other result, including the 0 that
        /// ProgramLogin yields on a communication or timeout failure, returns normally, and a
        /// FaultException or other error from the login surfaces as a COMException. It relies on
        /// earlier Set_Appserver and ProgramLogin calls having stored their arguments.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(this.g_address, this.g_service);
            if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
            {
                throw new COMException(this.g_Txterror);
            }
        }

        /// <summary>
        /// Aborts the previous channel, which may have faulted, and replaces it. Both arguments
        /// are stored for reconnects.
        /// </summary>
        public void Set_Appserver(string address, string service)
        {
            this.g_address = address;
            this.g_service = service;
            if (this.com != null)
            {
                ((IClientChannel) this.com).Abort();
            }
            // The casts to IClientChannel in this class require that the wrapper's Channel object
            // also implements that interface.
            this.com = new ServiceWrapper<ServiceReference.IKNmPPtECWCF>(address, service).Channel;
        }

        /// <summary>
        /// Ends the session: a faulted channel is aborted, since Close on a faulted WCF channel
        /// throws, while a healthy one is closed gracefully. The field is not cleared, so any later
        /// call goes to the closed channel unless Set_Appserver runs again.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                if (((IClientChannel) this.com).State.Equals(CommunicationState.Faulted))
                {
                    ((IClientChannel) this.com).Abort();
                }
                else
                {
                    ((IClientChannel) this.com).Close();
                }
            }
        }
    }
}
