/*
 * Runs KGnAnive against an in-process AppServer host over net.tcp and checks the values and errors
 * the client hands back, call by call. xUnit builds a new instance for each test, so each test
 * opens its own host in the field initializer and closes it in Dispose. Tests in one class run one
 * after another, which lets them reuse the same port. Each client gets its own server session, so
 * state written in one test is not seen by another.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KGnAniveBD;
using KGnAniveWCF;
using Xunit;

namespace KGnAniveBD.Tests
{
    public class KGnAniveTests : IDisposable
    {
        private const string Address = "net.tcp://localhost";
        private const string Port = ":8741/KGnAniv/KGnAniveBD/KGnAniveWCF";
        private readonly ServiceHost host = AppServer.Host(Address + Port);

        public void Dispose()
        {
            host.Close();
        }

        /// <summary>
        /// Logs in as ana and asserts success, so a test built on it stops here if login fails, and
        /// later server calls pass the session's login check.
        /// </summary>
        private static KGnAnive Login()
        {
            KGnAnive client = new KGnAnive();
            client.Set_Appserver(Address, Port);
            object dataOut;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            return client;
        }

        [Fact]
        public void ProgramLoginLogsTheUserInOrGivesTheError()
        {
            KGnAnive client = new KGnAnive();
            client.Set_Appserver(Address, Port);
            object dataOut;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            // A login with an empty user returns 1 with the server's "The user is missing" text,
            // which the Contains below checks.
            Assert.Equal(1, client.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Contains("user", error);
        }

        [Fact]
        public void ACallBeforeLoginRaisesTheServersMessage()
        {
            KGnAnive client = new KGnAnive();
            client.Set_Appserver(Address, Port);
            object dataOut;
            // Without a login, the server's Call throws a FaultException; the client is expected
            // to raise it as a COMException that still carries the server's message.
            COMException e = Assert.Throws<COMException>(() => client.Generic(new object[] { "x" }, out dataOut));
            Assert.Contains("no login", e.Message);
        }

        [Fact]
        public void ProvidersAreWrittenAndRead()
        {
            KGnAnive client = Login();
            object owner = "owner";
            int errors;
            // The server returns null from AS_ApplyUpdates, and the client is expected to hand it
            // back as DBNull.Value.
            Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("clientes", "uno", 0, out errors, ref owner));
            Assert.Equal(0, errors);
            client.AS_ApplyUpdates("clientes", "dos", 0, out errors, ref owner);
            object param = DBNull.Value;
            int recsOut;
            // Count -1 makes the server return every stored delta in the order it was applied, so
            // 2 records here.
            object records = client.AS_GetRecords("clientes", -1, out recsOut, 0, null, ref param, ref owner);
            Assert.Equal(new object[] { "uno", "dos" }, (object[])records);
            Assert.Equal(2, recsOut);
            // param went out as DBNull.Value and is expected back as an empty string, while owner
            // comes back unchanged.
            Assert.Equal("", param);
            Assert.Equal("owner", owner);
            // Only this session wrote a provider, so the comma-joined name list is just clientes.
            Assert.Equal("clientes", client.AS_GetProviderNames());
        }

        [Fact]
        public void ParamsRowsAndDataRequestsComeBack()
        {
            KGnAnive client = Login();
            object owner = null;
            object param = new object[] { "anno", 2026 };
            client.AS_Execute("clientes", "select", ref param, ref owner);
            Assert.Equal(new object[] { "anno", 2026 }, (object[])client.AS_GetParams("clientes", ref owner));
            Assert.Equal("fila", client.AS_RowRequest("clientes", "fila", 1, ref owner));
            // The server returns Data unchanged, so the one-empty-string array is what the client
            // sent for DBNull.Value.
            Assert.Equal(new object[] { "" }, (object[])client.AS_DataRequest("clientes", DBNull.Value));
        }

        [Fact]
        public void GenericReturnsItsInput()
        {
            KGnAnive client = Login();
            object dataOut;
            Assert.Equal(0, client.Generic(new object[] { "metodo", 1 }, out dataOut));
            Assert.Equal(new object[] { "metodo", 1 }, (object[])dataOut);
            client.Generic(DBNull.Value, out dataOut);
            // Generic echoes its input, so DBNull.Value is expected to reach the server as an
            // array holding one empty string.
            Assert.Equal(new object[] { "" }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidorGivesTheServerDate()
        {
            // The server takes its date from DateTime.Now on the same machine, so a one-minute
            // window on either side covers the round trip.
            Assert.InRange(Login().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void EjecutarSQLRunsForTheCompany()
        {
            KGnAnive client = Login();
            client.AsignaEmpresa(new object[] { "empresa7" });
            object dataOut;
            string error;
            Assert.Equal(1, client.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal("select 1", ((object[])dataOut)[0]);
            Assert.Contains("empresa7", (string)((object[])dataOut)[1]);
            // An empty query makes the server return 0 with "The query is empty".
            Assert.Equal(0, client.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.NotEmpty(error);
        }

        [Fact]
        public void ProgramsPathsAndRMT()
        {
            KGnAnive client = Login();
            client.ActualizarSalidas("0192");
            object dataOut;
            // The server maps "0:9" to programas/0:9.exe and the empty code to "0", so two codes
            // give two entries.
            client.BuscarPathProgramaArreglo(new object[] { "0:9", "" }, "", "AD", "ana", out dataOut);
            Assert.Equal(2, ((object[])dataOut).Length);
            Assert.Contains("0:9", (string)((object[])dataOut)[0]);
            Assert.Equal("0", ((object[])dataOut)[1]);
            // GenerarRMT returns 1 only when the second element is non-empty.
            Assert.Equal(1, client.GenerarRMT(new object[] { "", "0\\|.|1\\|.|" }));
            Assert.Equal(0, client.GenerarRMT(new object[] { "", "" }));
        }

        [Fact]
        public void ChannelErrorsRaiseCOMException()
        {
            KGnAnive disposed = Login();
            disposed.Dispose();
            // A disposed client and a closed host are both expected to surface as COMException.
            Assert.Throws<COMException>(() => disposed.BuscarFechaServidor());
            KGnAnive client = Login();
            host.Close();
            Assert.Throws<COMException>(() => client.BuscarFechaServidor());
        }
    }
}
