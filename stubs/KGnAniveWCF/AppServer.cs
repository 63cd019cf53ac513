// A plain stand-in for the KGnAniv appserver (the maker's own server, with its database):
// it hosts the library's IKGnAniveWCF contract on net.tcp and answers from what each session was given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KGnAniveBD.ServiceReference;

namespace KGnAniveWCF
{
    /// <summary>
    /// One instance per session of the client
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKGnAniveWCF
    {
        private string user;
        private string company = "";
        private string program = "";
        private readonly Dictionary<string, List<object>> providers = new Dictionary<string, List<object>>();
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "net.tcp://localhost:8732/KGnAniv/KGnAniveBD/KGnAniveWCF";
            ServiceHost host = Host(address);
            Console.WriteLine("KGnAniveWCF stand-in listening on " + address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Opens a host of the service at the address
        /// </summary>
        public static ServiceHost Host(string address)
        {
            ServiceHost host = new ServiceHost(typeof(AppServer));
            KactusDiscovery.KnownTypesBehavior.AddTo(host.AddServiceEndpoint(typeof(IKGnAniveWCF), new NetTcpBinding(SecurityMode.None), address).Contract);
            host.Open();
            return host;
        }

        /// <summary>
        /// Prints the call and refuses it when the session has no login
        /// </summary>
        private void Call(string line)
        {
            Console.WriteLine(line);
            if (user == null)
                throw new FaultException("The session has no login: call ProgramLogin first");
        }

        private static string First(object[] data)
        {
            return data != null && data.Length > 0 ? Convert.ToString(data[0]) : "";
        }

        private List<object> Records(string providerName)
        {
            List<object> records;
            if (!providers.TryGetValue(providerName, out records))
                providers[providerName] = records = new List<object>();
            return records;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates " + ProviderName + " " + Delta);
            Records(ProviderName).Add(Delta);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Call("AS_GetRecords " + ProviderName + " " + Count + " " + CommandText);
            List<object> records = Records(ProviderName);
            object[] result = records.Take(Count < 0 ? records.Count : Count).ToArray();
            RecsOut = result.Length;
            return result;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Call("AS_DataRequest " + ProviderName);
            return Data;
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            return string.Join(",", providers.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Call("AS_GetParams " + ProviderName);
            object result;
            parameters.TryGetValue(ProviderName, out result);
            return result;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Call("AS_RowRequest " + ProviderName + " " + RequestType);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute " + ProviderName + " " + CommandText);
            parameters[ProviderName] = Params;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin " + First(pDataIN));
            pDataOUT = null;
            pStError = "";
            if (First(pDataIN) == "")
            {
                pStError = "The user is missing";
                return 1;
            }
            user = First(pDataIN);
            pDataOUT = new object[] { user };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic " + First(pDataIN));
            pDataOUT = pDataIN;
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Call("ActualizarSalidas " + pStCodProg);
            program = pStCodProg;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo " + string.Join(",", pArrPrograma) + " " + pStCodUsua);
            pDataOUT = pArrPrograma.Select(code => Convert.ToString(code) == "" ? "0" : (object)("programas/" + code + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT " + string.Join(",", pDataIN));
            return pDataIN.Length > 1 && Convert.ToString(pDataIN[1]) != "" ? 1 : 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa " + First(pDataIN));
            company = First(pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL " + First(pDataIN));
            pDataOUT = null;
            pStError = "";
            if (First(pDataIN) == "")
            {
                pStError = "The query is empty";
                return 0;
            }
            pDataOUT = new object[] { First(pDataIN), "Run for user " + user + " in company " + company };
            return 1;
        }
    }
}
