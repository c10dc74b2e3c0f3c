/*
 * Exposes a remote WCF service to COM clients. KNmEntfo implements the IAppServer provider calls
 * and the IKNmEntfo methods, and each one forwards its arguments to the IKNmEntfoWCF channel held
 * in com, reshaping COM values such as DBNull or a single variant into the object[] shapes the
 * contract expects. A client must call Set_Appserver first to build the channel, then
 * ProgramLogin, whose input is kept so InicializaServer can rebuild the channel and replay the
 * login. Several methods do this once when a CommunicationException or TimeoutException occurs,
 * then repeat the call. Service faults and other errors reach the COM caller as COMException.
 */
using System.Runtime.InteropServices;
using System;
using KNmEntfoBD.ServiceReference;
using System.ServiceModel;
using KactusDiscovery;
namespace KNmEntfoBD
{
    /// <summary>
    /// AutoDual makes every public member of the class callable from COM, including the IAppServer
    /// members that IKNmEntfo does not list, and the ProgId lets late-bound clients create it by
    /// name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("06BFADC2-E7F0-4782-94AD-7F0C5F2789CA")]
    [ProgId("KNmEntfoBD.KNmEntfo")]
    public class KNmEntfo : IKNmEntfo,Midas.IAppServer,IDisposable
    {
        /// <summary>
        /// Text appended after the exception type name when a timeout, or in some methods a
        /// communication failure, is reported instead of retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// No channel exists yet, so until Set_Appserver runs, any call reaches com as null and
        /// ends in a general catch, surfacing as a COMException or as ProgramLogin's error path.
        /// </summary>
        public KNmEntfo()
        {

        }

        /// <summary>
        /// Rebuilds the channel from the stored connection values and replays the last login. It
        /// relies on Set_Appserver and ProgramLogin having run before, because it reads g_valueA,
        /// g_valueB and g_data_in from them.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            // ProgramLogin reports communication and timeout failures by returning 1 instead of
            // throwing, so this check is what turns a failed re-login into an error.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// The channel used by every forwarding method, replaced each time Set_Appserver runs,
        /// including from InicializaServer.
        /// </summary>
        IKNmEntfoWCF com;
        /// <summary>
        /// Input of the latest ProgramLogin call, replayed by InicializaServer.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Receives the replayed login's outputs. Only InicializaServer writes it, and it reads
        /// just the error text.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        string g_valueA;
        string g_valueB;
        /// <summary>
        /// Must be the first call. The two values are stored so a later reconnect builds the
        /// channel the same way.
        /// </summary>
        public void Set_Appserver(string valueA, string  valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
           var factory = new ServiceWrapper<IKNmEntfoWCF>(valueA, valueB);
            com = factory.Channel;
        }
        
        /// <summary>
        /// Retries once after both communication failures and timeouts. Each retry runs outside the
        /// try, so an exception from the second attempt reaches the caller unwrapped.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object vRes;
            try
            {
                vRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM marshals as a Null variant.
                if (vRes == null)
                    return DBNull.Value;
                return vRes;
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                vRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (vRes == null)
                    return DBNull.Value;
                return vRes;

            }
            catch (TimeoutException)
            {
                InicializaServer();
                vRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (vRes == null)
                    return DBNull.Value;
                return vRes;

            }
            catch (Exception ex)
            {
                // The full type name is joined to the message with no separator, for example a
                // NullReferenceException text starting "System.NullReferenceException".
                throw new COMException(ex.GetType().FullName+ex.Message);
            }
        }

        /// <summary>
        /// Normalises the COM arguments before the call. A null CommandText becomes "", and a
        /// DBNull Params becomes "" and is then wrapped, so DBNull ends up as a one-element array
        /// {""}. An existing object[] is passed as it is.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is System.DBNull)
            {
                Params = "";
            }
            object[] P;
            if (Params is object[])
            {
                P = (object[])Params;
            }
            else
            {
                // The contract takes object[] by reference, so any single value is wrapped in a
                // one-element array.
                P = new object[1] { Params };
            }
            object vRes;

            try
            {
                vRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref P, ref OwnerData);
                // On return the caller's Params is set to an empty string. Whatever the service
                // placed in P is not copied back to it.
                Params = "";
                return vRes;
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                vRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref P, ref OwnerData);
                Params = "";
                return vRes;

            }
            catch (TimeoutException)
            {
                InicializaServer();
                vRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref P, ref OwnerData);
                Params = "";
                return vRes;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Data other than DBNull is cast to object[] before the try, so a non-array value throws
        /// InvalidCastException unwrapped. DBNull is sent as {""}.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] P;
            if (!(Data is System.DBNull))
            {
                P = (object[])Data;
            }
            else
            {
                P = new object[1] { "" };
            }
            try
            {
                return com.AS_DataRequest(ProviderName, P);
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, P);

            }
            catch (TimeoutException etimeout)
            {
                throw new COMException(etimeout.GetType().FullName+Message);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Retries once after a communication failure and reports timeouts without retrying.
        /// AS_GetParams and AS_RowRequest below follow the same pattern.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();

            }
            catch (TimeoutException etimeout)
            {
                throw new COMException(etimeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException etimeout)
            {
                throw new COMException(etimeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException etimeout)
            {
                throw new COMException(etimeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Never reconnects. Communication failures pass their own message through, and timeouts
        /// use the inactivity text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException ecom)
            {
                throw new COMException(ecom.Message);
            }
            catch (TimeoutException etimeout)
            {
                throw new COMException(etimeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's result code, which InicializaServer treats as failure when it is
        /// 1. On communication failure or timeout it returns 1 itself, with the exception message
        /// in p_txtError and a boxed 0 in p_data_out.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast, so even input that fails the cast becomes what a later
                // reconnect replays.
                g_data_in = p_data_in;
                // The cast runs inside the try, so a non-array input becomes a COMException
                // carrying only the exception message.
                object[] P = (object[])p_data_in;
                object[] O;
                int R = com.ProgramLogin(P, out O, out p_txtError);
                p_data_out = O;
                return R;
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException eX_C)
            {
                p_data_out = 0;
                p_txtError = eX_C.Message;
                return 1;
            }
            catch (TimeoutException eX_T)
            {
                p_data_out = 0;
                p_txtError = eX_T.Message;
                return 1;
            }

            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }


        }

        /// <summary>
        /// DBNull input is sent as {""}. Any other value is cast to object[] outside the try, so a
        /// non-array throws InvalidCastException unwrapped. Communication and timeout errors are
        /// not retried.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] P;
            if (pDataIN is System.DBNull)
            {
                P = new object[1] { "" };
            }
            else
            {
                P = (object[])pDataIN;
            }
            try
            {
                object[] O;
                int R = com.Generic(P, out O);
                pDataOUT = O;
                return R;
                
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException eC)
            {
                throw new COMException(eC.GetType().FullName + Message);
              
            }
            catch (TimeoutException eT)
            {
                throw new COMException(eT.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Returns the server's date and time. Every error text here joins the type name and
        /// message with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException eX_C)
            {
               throw new COMException(eX_C.GetType().FullName + "  " + Message);
               
            }
            catch (TimeoutException eX_T)
            {
                throw new COMException(eX_T.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        /// <summary>
        /// Forwards the code without retrying. Communication failures and timeouts both report the
        /// inactivity text after the type name.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException eT)
            {
                throw new COMException(eT.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }


        }

        /// <summary>
        /// The array cast is inside the try, so a wrong input type becomes a COMException. The
        /// service's output array is returned through pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] P = (object[])pArrPrograma;
                object[] O;
                com.BuscarPathProgramaArreglo(P, pStParams, pStTipUsua, pStCodUsua, out O);
                pDataOUT = O;
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException eC)
            {
                throw new COMException(eC.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException eT)
            {
                throw new COMException(eT.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        /// <summary>
        /// Returns the service's integer result. Any failure, including a non-array input, becomes
        /// a COMException.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {


            try
            {
                object[] P = (object[])pDataIN;

                return com.GenerarRMT(P);
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException eC)
            {
                throw new COMException(eC.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException eT)
            {
                throw new COMException(eT.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards the array without a result or retry. Errors follow the same two-space format as
        /// the neighbouring methods.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] P = (object[])pDataIN;
                com.AsignaEmpresa(P);
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException eC)
            {
                throw new COMException(eC.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException eT)
            {
                throw new COMException(eT.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }


        }

        /// <summary>
        /// Retries once after both communication failures and timeouts, repeating the cast and the
        /// call after InicializaServer. An exception raised by the retry is not wrapped.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {


            try
            {
                object[] P = (object[])pDataIN;
                object[] O;
                int R = com.EjecutarSQL(P, out O, out pStError);
                pDataOUT = O;
                return R;
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }

            catch (CommunicationException)
            {
               InicializaServer();
                object[] P = (object[])pDataIN;
                object[] O;
                int R = com.EjecutarSQL(P, out O, out pStError);
                pDataOUT = O;
                return R;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] P = (object[])pDataIN;
                object[] O;
                int R = com.EjecutarSQL(P, out O, out pStError);
                pDataOUT = O;
                return R;
            }

            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }


        }

        /// <summary>
        /// Does nothing if Set_Appserver never ran.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // The proxy object returned as the channel also implements IClientChannel, which
                // exposes its state and lifetime calls.
                IClientChannel channel = (IClientChannel)com;
                // Close on a faulted WCF channel throws, so a faulted channel is aborted instead.
                if (channel.State == CommunicationState.Faulted)
                {

                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }


    }

    /// <summary>
    /// COM interface listing only Set_Appserver and the application methods. The IAppServer calls
    /// reach COM through the class's AutoDual interface.
    /// </summary>
    [ComVisible(true)]
    [Guid("9455D885-AD28-493F-BB52-E3A0E399ACBA")]
    public interface IKNmEntfo
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN); 
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }


}
