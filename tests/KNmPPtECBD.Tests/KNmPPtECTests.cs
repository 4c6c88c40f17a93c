/*
 * Runs each test against an AppServerService host opened in-process on a free loopback port. xUnit
 * creates a fresh instance of the class for every test, so each test gets its own gateway and
 * host, and Dispose aborts that host. LoggedIn points the gateway at the host and logs in, since
 * the server faults any call from a session that skipped ProgramLogin. RestartHost swaps in a new
 * host at the same address, which drops all session state, to check how the gateway reaches a
 * fresh server. The expected values are traced from the answers the server builds from its inputs
 * and session.
 */
namespace KNmPPtECBD.Tests
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using AppServer;
    using Xunit;

    public class KNmPPtECTests : IDisposable
    {
        private const string Service = "KNmPPtECWCF";
        private readonly string address;
        private readonly KNmPPtEC gateway = new KNmPPtEC();
        private ServiceHost host;
        /// <summary>
        /// Typed as object rather than object[], so a test can also check a non-array value the
        /// gateway hands back (see the transport-failure test).
        /// </summary>
        private object dataOut;
        private string error;

        public KNmPPtECTests()
        {
            // Port 0 lets the OS pick a free port; the listener is stopped again so the host can
            // bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            this.address = "127.0.0.1:" + ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            this.host = AppServerService.Open(this.address, Service);
        }

        public void Dispose()
        {
            // Abort closes the host at once, without waiting for open sessions.
            this.host.Abort();
        }

        private KNmPPtEC LoggedIn()
        {
            this.gateway.Set_Appserver(this.address, Service);
            // The server accepts any non-empty user and password and echoes the user back as
            // dataOut.
            Assert.Equal(0, this.gateway.ProgramLogin(new object[] { "ana", "clave" }, out this.dataOut, out this.error));
            return this.gateway;
        }

        private void RestartHost()
        {
            // The new host has no sessions yet, so login state, packets, processes and simulations
            // all start empty.
            this.host.Abort();
            this.host = AppServerService.Open(this.address, Service);
        }

        [Fact]
        public void CallBeforeSetAppserverThrowsCOMException()
        {
            Assert.Throws<COMException>(() => this.gateway.EjecutarSQL(new object[] { "SELECT 1" }, out this.dataOut, out this.error));
        }

        [Fact]
        public void ProgramLoginReturnsServerDataOrItsText()
        {
            this.LoggedIn();
            Assert.Equal(new object[] { "ana" }, this.dataOut);
            Assert.Equal(1, this.gateway.ProgramLogin(new object[] { "ana", "" }, out this.dataOut, out this.error));
            Assert.Equal("Usuario o clave vacios", this.error);
        }

        [Fact]
        public void BuscarFechaServidorReturnsServerClock()
        {
            // The server returns its own DateTime.Now on the same machine; five seconds either way
            // allows for the round trip.
            Assert.InRange(this.LoggedIn().BuscarFechaServidor(), DateTime.Now.AddSeconds(-5), DateTime.Now.AddSeconds(5));
        }

        [Fact]
        public void EjecutarSQLReturnsServerAnswerOrItsText()
        {
            Assert.Equal(0, this.LoggedIn().EjecutarSQL(new object[] { "select nombre from empleados" }, out this.dataOut, out this.error));
            // The server answers with the first word in upper case plus the trimmed statement:
            // "select ..." gives "SELECT".
            Assert.Equal(new object[] { "SELECT", "select nombre from empleados" }, this.dataOut);
            Assert.Equal(1, this.gateway.EjecutarSQL(new object[] { "" }, out this.dataOut, out this.error));
            Assert.Equal("Sentencia SQL vacia", this.error);
        }

        [Fact]
        public void GenericSendsArrayAndDBNullAsEmptyString()
        {
            Assert.Equal(2, this.LoggedIn().Generic(new object[] { "a", 7 }, out this.dataOut));
            Assert.Equal(new object[] { "a", 7 }, this.dataOut);
            // The gateway is expected to send DBNull as the array { "" }, so the server returns
            // its length 1 and echoes it.
            Assert.Equal(1, this.gateway.Generic(DBNull.Value, out this.dataOut));
            Assert.Equal(new object[] { "" }, this.dataOut);
        }

        [Fact]
        public void BuscarPathProgramaArregloUsesProgramFromActualizarSalidas()
        {
            this.LoggedIn().ActualizarSalidas("NOM01");
            // The server joins program/type/user/item?params, so "NOM01" stored by
            // ActualizarSalidas gives "NOM01/ADM/ana/A?x=1".
            this.gateway.BuscarPathProgramaArreglo(new object[] { "A", "B" }, "x=1", "ADM", "ana", out this.dataOut);
            Assert.Equal(new object[] { "NOM01/ADM/ana/A?x=1", "NOM01/ADM/ana/B?x=1" }, this.dataOut);
        }

        [Fact]
        public void GenerarRMTUsesCompanyFromAsignaEmpresa()
        {
            this.LoggedIn().AsignaEmpresa(new object[] { "01" });
            // The company "01" has length 2, plus 3 items, gives 5.
            Assert.Equal(5, this.gateway.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void ProgresoReportsProcessStartedByProcesar()
        {
            Assert.Equal(0, this.LoggedIn().Procesar(new object[] { "nomina", 3 }, out this.dataOut, out this.error));
            // Procesar returns the new count (1) as the id, and Progreso reads processes[id - 1],
            // so passing dataOut straight back returns the array that was sent.
            Assert.Equal(0, this.gateway.Progreso(this.dataOut, out this.dataOut, out this.error));
            Assert.Equal(new object[] { "nomina", 3 }, this.dataOut);
        }

        [Fact]
        public void BorrarSimulacionRemovesSavedOneOrAppendsServerText()
        {
            string text = "previo: ";
            Assert.Equal(0, this.LoggedIn().GrabarSimulacion(new object[] { "S1", 10 }, out this.dataOut, ref text));
            Assert.Equal(0, this.gateway.BorrarSimulacion(new object[] { "S1" }, out this.dataOut, ref text));
            // The name was already removed, so the server appends its text to the incoming value;
            // this shows the caller's text travels in and back.
            Assert.Equal(1, this.gateway.BorrarSimulacion(new object[] { "S1" }, out this.dataOut, ref text));
            Assert.Equal("previo: No existe la simulacion S1", text);
        }

        [Fact]
        public void DataProviderReadsNormalizeTheirArguments()
        {
            object owner = "x";
            Assert.Equal("Empleados:x", this.LoggedIn().AS_GetParams("Empleados", ref owner));
            Assert.Equal(new byte[] { 1, 2 }, this.gateway.AS_RowRequest("Empleados", new byte[] { 1, 2 }, 3, ref owner));
            Assert.Equal(3, owner);
            // DBNull is expected to reach the server as an empty array, so the join gives
            // "Empleados()".
            Assert.Equal("Empleados()", this.gateway.AS_DataRequest("Empleados", DBNull.Value));
            int records;
            object parameters = DBNull.Value;
            // No packet is stored yet, so the result is null. RecsOut 1 means the params arrived
            // as a one-element array, and "()" means a null CommandText was sent as "".
            Assert.Null(this.gateway.AS_GetRecords("Empleados", -1, out records, 0, null, ref parameters, ref owner));
            Assert.Equal(1, records);
            Assert.Equal("()", owner);
            Assert.Equal("", parameters);
            parameters = 5;
            // The scalar 5 is expected to be wrapped in a one-element array, giving "select(5)".
            this.gateway.AS_GetRecords("Empleados", -1, out records, 0, "select", ref parameters, ref owner);
            Assert.Equal("select(5)", owner);
            Assert.Equal("", parameters);
        }

        [Fact]
        public void DataProviderWritesStorePacketAndExecute()
        {
            object owner = null;
            int count;
            // The server returns null here; the gateway is expected to hand it back as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, this.LoggedIn().AS_ApplyUpdates("Empleados", new byte[] { 9, 8 }, -1, out count, ref owner));
            Assert.Equal(0, count);
            Assert.Equal("Empleados", this.gateway.AS_GetProviderNames());
            object parameters = new object[] { "a", 1 };
            // The packet stored by AS_ApplyUpdates comes back as it was, and RecsOut is the
            // params' length, 2.
            Assert.Equal(new byte[] { 9, 8 }, this.gateway.AS_GetRecords("Empleados", -1, out count, 0, "", ref parameters, ref owner));
            Assert.Equal(2, count);
            parameters = "5";
            this.gateway.AS_Execute("Empleados", "update empleados", ref parameters, ref owner);
            Assert.Equal("Empleados:update empleados(5)", owner);
            this.RestartHost();
            // The fresh server's session has not logged in, so this call faults. Only a login
            // resent by the gateway can let the next call succeed and return "" for an empty
            // packet store.
            Assert.Throws<COMException>(() => this.gateway.AS_ApplyUpdates("Empleados", new byte[] { 7 }, -1, out count, ref owner));
            Assert.Equal("", this.gateway.AS_GetProviderNames());
        }

        [Fact]
        public void ServerFaultReachesCallerAsCOMExceptionWithItsText()
        {
            object parameters = null, owner = null;
            // The server's FaultException text is expected as the COMException message.
            COMException exception = Assert.Throws<COMException>(() => this.LoggedIn().AS_Execute("Empleados", "", ref parameters, ref owner));
            Assert.Equal("CommandText vacio en Empleados", exception.Message);
        }

        [Fact]
        public void RestartedServerIsReachedAgainWithReplayedLogin()
        {
            this.LoggedIn();
            this.RestartHost();
            // The first call after a restart is expected to fail, and the second to succeed once
            // the stored login has been sent again.
            Assert.Throws<COMException>(() => this.gateway.EjecutarSQL(new object[] { "select 1" }, out this.dataOut, out this.error));
            Assert.Equal(0, this.gateway.EjecutarSQL(new object[] { "select 1" }, out this.dataOut, out this.error));
            this.RestartHost();
            int records;
            object parameters = 5, owner = null;
            // This data-provider call is not wrapped in Assert.Throws, so it must succeed on its
            // first try after the restart.
            this.gateway.AS_GetRecords("Empleados", -1, out records, 0, "select", ref parameters, ref owner);
            Assert.Equal("select(5)", owner);
        }

        [Fact]
        public void ProgramLoginReportsTransportFailureAsZero()
        {
            this.gateway.Set_Appserver(this.address, Service);
            // Mono's host leaves a connection it has not yet taken up open when it stops.
            System.Threading.Thread.Sleep(500);
            // The host is gone before the login, so the login meets a transport failure rather
            // than a server refusal.
            this.host.Abort();
            // A transport failure is expected as 0 with dataOut 0 and non-empty error text, unlike
            // a server refusal, which returns 1.
            Assert.Equal(0, this.gateway.ProgramLogin(new object[] { "ana", "clave" }, out this.dataOut, out this.error));
            Assert.Equal(0, this.dataOut);
            Assert.NotEmpty(this.error);
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            this.LoggedIn().Dispose();
            Assert.Throws<COMException>(() => this.gateway.BuscarFechaServidor());
        }
    }
}
