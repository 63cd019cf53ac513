using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using Midas;
using KGnAniveBD.ServiceReference;

namespace KGnAniveBD
{
    /// <summary>
    /// The main class to be called in COM
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("16A051C5-5CAF-4A6A-B584-1D05B469D065"), ProgId("KGnAniveBD.KGnAnive")]
    public class KGnAnive: IKGnAnive, IAppServer, IDisposable
    {
        /// <summary>
        /// Instance of the appserver
        /// </summary>
        private IKGnAniveWCF com;
        /// <summary>
        /// Input when calling ProgramLogin
        /// </summary>
        private Object g_data_in;
        /// <summary>
        /// Output when calling ProgramLogin
        /// </summary>
        private Object g_data_out;
        /// <summary>
        /// The txt of the ProgramLogin
        /// </summary>
        private String g_Txterror;
        /// <summary>
        /// The address to be used e.g. http://localhost:80
        /// </summary>
        private String g_address;
        /// <summary>
        /// The port to be used e.g. :8732/KGnAniv/KGnAniveBD/KGnAniveWCF
        /// </summary>
        private String g_port;
        /// <summary>
        /// Text for timeouts, appended straight after the exception's type name with no separator.
        /// </summary>
        private string Message = "Su Sesión ha expirado, por favor ingrese nuevamente";
        /// <summary>
        /// The Class constructor, it has no params
        /// </summary>
        public KGnAnive()
        {
        }
        /// <summary>
        /// Create an instance of IKGnAniveWCF
        /// </summary>
        private void InicializaServer()
        {
            // A channel that failed cannot be reused, so a fresh one is built from the stored
            // address and port before logging in again.
            Set_Appserver(g_address, g_port);
            // Replays the input of the last ProgramLogin call, so that call must have been made
            // once on this instance; a nonzero result stops the retry with the server's error
            // text.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) != 0)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// Sets the appserver
        /// </summary>
        /// <Param name="valueA">The ip to use e.g. http://localhost:80</param>
        /// <Param name="valueB">The port e.g. :8732/KGnAniv/KGnAniveBD/KGnAniveWCF</param>
        public void Set_Appserver(String valueA, String valueB) 
        {
            // Kept so InicializaServer can rebuild the channel after a communication failure.
            g_address = valueA;
            g_port = valueB;
            // Each call replaces the channel that every method below uses.
            com = new KactusDiscovery.ServiceWrapper<IKGnAniveWCF>(valueA, valueB).Channel;
            ((IClientChannel)com).Faulted += OnChannelFaulted;
        }

        /// <summary>
        /// Event when channel is closed due to error
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event args</param>
        private void OnChannelFaulted(System.Object sender, System.EventArgs e) 
        {
        }
        #region IAppServer Members
        /// <summary>
        /// Requests to update the database
        /// </summary>
        /// <param name="ProviderName">The name of the provider</param>
        /// <param name="Delta">The data to update represented as OledbRecordset</param>
        /// <param name="MaxErrors">The max errors to allow</param>
        /// <param name="ErrorCount">Errors occured during this call</param>
        /// <param name="OwnerData">Implementation dependent This represents AppDomainName~~PublicKeyToken~~Account</param>
        /// <returns></returns>
        public Object AS_ApplyUpdates(String ProviderName, Object Delta
                                      , Int32 MaxErrors, out Int32 ErrorCount
                                      , ref Object OwnerData)
        {
            // Every remote call follows this pattern: server faults and timeouts become
            // COMException, and a CommunicationException rebuilds the channel, logs in again and
            // retries once. Set_Appserver must run first; while com is still null, the call fails
            // with a NullReferenceException that the last catch reports.
            try
            {
                Object obj;
                obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors
                                         , out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, so the COM caller receives a null variant
                // rather than an empty one.
                if (obj == null)
                    return DBNull.Value;
                return obj;
            }
            catch (FaultException e)
            {
                // FaultException derives from CommunicationException, so it has to be caught
                // first; otherwise an error reported by the server would trigger a reconnect.
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // The retry runs inside the catch block, so an exception from this second attempt
                // is not handled by the catches below and reaches the caller as is.
                InicializaServer();
                Object obj;
                obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors
                                        , out ErrorCount, ref OwnerData);
                if (obj == null)
                    return DBNull.Value;
                return obj;
            }
            catch (TimeoutException f)
            {
                // Gives e.g. "System.TimeoutExceptionSu Sesión ha expirado, ..."; the timeout's
                // own message is dropped.
                throw new COMException(f.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                // Type name and message are joined with no separator between them.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Gets the dataset
        /// </summary>
        /// <param name="ProviderName">The name of the provider</param>
        /// <param name="Count">The maximum number of records to return</param>
        /// <param name="RecsOut">The acutal number of records returned</param>
        /// <param name="Options">Flags indicating the options to use</param>
        /// <param name="CommandText">A string which either contains an Object Name to use or an explicit query command</param>
        /// <param name="Params">An input parameter containing values associated with parameters.</param>
        /// <param name="OwnerData">Implementation dependent This represents AppDomainName~~PublicKeyToken~~Account</param>
        /// <returns></returns>
        public Object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options
                                 , String CommandText, ref Object Params, ref Object OwnerData)
        {
            //CommandText is string
            if (CommandText == null)
                CommandText = "";
            //Params is object[]
            if (Params is System.DBNull)
                Params = "";
            // Params reaches the server as an array: an array passes through, DBNull becomes {""},
            // and any other value, null included, is wrapped, e.g. 5 becomes {5}.
            Object[] arParams;
            if (Params is Object[] && !(Params is System.DBNull))
                arParams = (Object[])Params;
            else
            {
                arParams = new object[1];
                arParams[0] = Params;
            }

            try
            {
                Object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options
                                            , CommandText, ref arParams, ref OwnerData);
                // The server's updated arParams is not copied back; Params always comes back as an
                // empty string.
                Params = "";
                return obj;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                Object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options
                                            , CommandText, ref arParams, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Method whut required versions request information and data
        /// </summary>
        /// <param name="ProviderName">The name of the provider</param>
        /// <param name="Data">IDataRequest implementation</param>
        /// <returns></returns>
        public Object AS_DataRequest(String ProviderName, Object Data) 
        {
            Object[] arData;
            // Any non-DBNull value must be an Object[]; the cast sits outside the try, so a wrong
            // type surfaces as InvalidCastException, not COMException.
            if (!(Data is System.DBNull))
                arData = (Object[])Data;
            else 
            {
                arData = new object[1];
                arData[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, arData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        
        /// <summary>
        /// Gets the list of providers
        /// </summary>
        /// <returns></returns>
        public Object AS_GetProviderNames() 
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        
        /// <summary>
        /// Gets all static and dynamic parameter values for a specific provider
        /// </summary>
        /// <param name="ProviderName">The name of the provider</param>
        /// <param name="OwnerData">Implementation dependent This represents AppDomainName~~PublicKeyToken~~Account</param>
        /// <returns></returns>
        public Object AS_GetParams(String ProviderName, ref Object OwnerData) 
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        
        /// <summary>
        /// Gets a row version from the provider
        /// </summary>
        /// <param name="ProviderName">The name of the provider</param>
        /// <param name="Row">Client IPRoviderClient interface implementation</param>
        /// <param name="RequestType">A request type indicator</param>
        /// <param name="OwnerData">Implementation dependent This represents AppDomainName~~PublicKeyToken~~Account</param>
        /// <returns></returns>
        public Object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType
                                 , ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType
                                     , ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType
                                     , ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        
        /// <summary>
        /// Calls a WCF method on the server
        /// </summary>
        /// <param name="ProviderName">The name of the provider</param>
        /// <param name="CommandText">A string which either contains an Object Name to use or an explicit query command</param>
        /// <param name="Params">An input parameter containing values associated with parameters.</param>
        /// <param name="OwnerData">Implementation dependent This represents AppDomainName~~PublicKeyToken~~Account</param>
        public void AS_Execute(String ProviderName, String CommandText, ref Object Params
                               , ref Object OwnerData)
        {
            try
            {
                // Params and OwnerData are ref, so values the server sends back reach the COM
                // caller.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        #endregion IAppServer Members

        /// <summary>
        /// Calls ProgramLogin in the server
        /// </summary>
        /// <param name="p_data_in">Input created by the caller</param>
        /// <param name="p_data_out">Data sent as an output by the 
        /// server</param>
        /// <param name="p_txtError">Textual error if any</param>
        /// <returns>0 if there was no error</returns>
        public Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)
        {
            try
            {
                Object[] arData_out;
                // Stored before the call, so InicializaServer replays this input even when the
                // login itself fails.
                g_data_in = p_data_in;
                // The input must be an Object[] or null; DBNull or a single value fails the cast
                // and is reported through the last catch.
                int intValue = com.ProgramLogin((Object[])p_data_in, out arData_out, out p_txtError);
                p_data_out = arData_out;
                return intValue;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Unlike the other calls, a communication failure is not retried here;
                // InicializaServer itself calls this method.
                if (((IClientChannel)com).State == CommunicationState.Opened)
                    throw new COMException(e.Message);
                else
                    throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                // Messages here carry no type name, and a timeout reports its own text instead of
                // Message.
                throw new COMException(e.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }
        
        /// <summary>
        /// Call a method that is defined in global asax
        /// </summary>
        /// <param name="pDataIN">String[0]: method,</param>
        /// <param name="pDataOUT">Data on error</param>
        /// <returns>Returns 0 if no error, otherwise 1</returns>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] arData_in;
            // DBNull stands for no input and is sent as {""}; anything else must be an Object[],
            // and that cast runs outside the try.
            if (pDataIN is System.DBNull)
            {
                arData_in = new object[1];
                arData_in[0] = "";
            }
            else
                arData_in = (object[])pDataIN;
            object[] arData_out;
            try
            {
                int intValue = com.Generic(arData_in, out arData_out);
                pDataOUT = arData_out;
                return intValue;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                int intValue = com.Generic(arData_in, out arData_out);
                pDataOUT = arData_out;
                return intValue;
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Brings the server date time
        /// </summary>
        /// <returns>Returns a System.DateTime object type</returns>
        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.BuscarFechaServidor();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Actualiza el código de inicio del que llamó un programa
        /// </summary>
        /// <param name="pStCodProg">Código del programa, 
        /// Ej.: 0192, 0194, etc.</param>
        public void ActualizarSalidas(string pStCodProg) 
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                com.ActualizarSalidas(pStCodProg);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        
        /// <summary>
        /// Busca el path de los programas que se lanzarán
        /// </summary>
        /// <param name="parrPrograma">Arreglo de códigos 
        /// de programa. Ej.: {"0:9", "0:4", "0:5"}</param>
        /// <param name="pStParams">Parametros que se 
        /// pasan,Ej.: |anno year9999-99-990,
        ///  mes mes9999-99-991,|REFRESH                    |</param>
        /// <param name="pStTipUsua">Tipo de usuario,
        /// Ej.: AD</param>
        /// <param name="pStCodUsua">Codigo del usuario</param>
        /// <param name="pDataOUT">Si sucede un error: 0->No existe;
        /// 1->Sin permisos, Caso contrario: Retorna la ruta</param>
        public void BuscarPathProgramaArreglo(object pArrPrograma
                                              , string pStParams
                                              , string pStTipUsua
                                              , string pStCodUsua
                                              , out object pDataOUT)
        {
            try
            {
                Object[] arData_out;
                // pArrPrograma must be an Object[]; here the cast is inside the try, so a wrong
                // type becomes a COMException through the last catch.
                com.BuscarPathProgramaArreglo((Object[])pArrPrograma,
                                              pStParams,
                                              pStTipUsua,
                                              pStCodUsua,
                                              out arData_out);
                pDataOUT = arData_out;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                Object[] arData_out;
                com.BuscarPathProgramaArreglo((Object[])pArrPrograma,
                                              pStParams,
                                              pStTipUsua,
                                              pStCodUsua,
                                              out arData_out);
                pDataOUT = arData_out;
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Genera el archivo de RMT
        /// </summary>
        /// <param name="pDataIN">Parámetros de entrada, String[0]: datos adicionales, 
        /// String[1] Lista de empresas, "0\\|.|1\\|.|2\\|.|.|" 0:Error 1:Ok
        /// </param>
        /// <returns>Retorna 0 si hubo un error, caso contrario 1</returns>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((Object[])pDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.GenerarRMT((Object[])pDataIN);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Asigna la compañia al webconfig de la aplicación
        /// </summary>
        /// <param name="pDataIN">String[0]: Código de la compañia</param>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((Object[])pDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                com.AsignaEmpresa((Object[])pDataIN);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Ejecuta una sentencia sql
        /// </summary>
        /// <param name="pDataIN">Arreglo de parámetros enviados por el cliente
        /// String[0]: Query
        /// </param>
        /// <param name="pDataOUT">Arreglo de parámetros que retornara el WCF
        /// String[0]: Query
        /// String[1]: DataTable
        /// </param>
        /// <param name="pStError">Mensaje de error</param>
        /// <returns>1 Sí funcionó correctamente la sentencia, caso contrario 0</returns>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                Object[] arData_out;
                int intValue = com.EjecutarSQL((Object[])pDataIN, out arData_out, out pStError);
                pDataOUT = arData_out;
                return intValue;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                Object[] arData_out;
                int intValue = com.EjecutarSQL((Object[])pDataIN, out arData_out, out pStError);
                pDataOUT = arData_out;
                return intValue;
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// The Dispose method
        /// Cleans any external resources
        /// </summary>
        public void Dispose()
        {
            // com is null only if Set_Appserver was never called.
            if (com != null)
            {
                // Close on a faulted channel throws, so a faulted one is aborted instead.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
    }
}
