/*
 * Tests KNmRdncp against an AppServer host that each test opens in-process at a fixed net.tcp
 * address. xUnit builds a new instance of the class for every test, so the field initializer opens
 * a new host each time and Dispose aborts it. Most tests first log in through Connect, because the
 * service faults every call made before a login. The expected values are what the service computes
 * from its inputs, such as echoes, joins and lengths. Its faults are expected to surface as
 * COMException.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmRdncpBD;
using Xunit;

/// <summary>
/// Each test opens its own stand-in appserver, so that every host serves one connection at a time.
/// </summary>
public class KNmRdncpTests : IDisposable
{
    /// <summary>
    /// The port is fixed, so only one host can listen at a time. xUnit runs the tests of one class
    /// one after another, and each host is aborted before the next test opens its own.
    /// </summary>
    const string Address = "127.0.0.1:8601";
    ServiceHost host = Open();

    static ServiceHost Open()
    {
        return AppServer.Program.Open("net.tcp://" + Address + "/KNmRdncpWCF");
    }

    public void Dispose()
    {
        // Abort drops any session still open without waiting for it to close.
        host.Abort();
    }

    static KNmRdncp Connect()
    {
        KNmRdncp server = new KNmRdncp();
        server.Set_Appserver(Address, "KNmRdncpWCF");
        object dataOut;
        string error;
        // A non-empty user makes the service return 0 and remember the user for this session,
        // which every later call on the session needs.
        Assert.Equal(0, server.ProgramLogin(new object[] { "maria" }, out dataOut, out error));
        return server;
    }

    [Fact]
    public void ConnectsAndLogsIn()
    {
        KNmRdncp server = new KNmRdncp();
        server.Set_Appserver(Address, "KNmRdncpWCF");
        object dataOut;
        string error;
        Assert.Equal(1, server.ProgramLogin(new object[] { "" }, out dataOut, out error));
        Assert.Equal("The user is empty", error);
        Assert.Equal(0, server.ProgramLogin(new object[] { "maria" }, out dataOut, out error));
        // The service echoes the user back in dataOut.
        Assert.Equal(new object[] { "maria" }, dataOut);
        server.Dispose();
    }

    [Fact]
    public void KeepsAndReturnsProviderData()
    {
        KNmRdncp server = Connect();
        object owner = null, parameters = "x";
        int errors, records;
        // The service returns null here, and the test expects that null to come back as
        // DBNull.Value.
        Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("empleados", new byte[] { 1, 2, 3 }, -1, out errors, ref owner));
        Assert.Equal(0, errors);
        // The delta is kept in the service's static dictionary and returned as it was sent, and a
        // stored value gives one record.
        Assert.Equal(new byte[] { 1, 2, 3 }, server.AS_GetRecords("empleados", -1, out records, 0, "", ref parameters, ref owner));
        Assert.Equal(1, records);
        // The test expects parameters, "x" on the way in, to come back as an empty string.
        Assert.Equal("", parameters);
        // The dictionary is static and shared by every host in the process, so other tests'
        // providers may also appear. That is why this checks Contains and not the whole list.
        Assert.Contains("empleados", ((string)server.AS_GetProviderNames()).Split(','));
        server.Dispose();
    }

    [Fact]
    public void ForwardsTheOtherProviderCalls()
    {
        KNmRdncp server = Connect();
        object owner = null, parameters = null;
        // The service joins the elements with commas, so "a" and 1 give "a,1".
        Assert.Equal("a,1", server.AS_DataRequest("cargos", new object[] { "a", 1 }));
        Assert.Equal("cargos", server.AS_GetParams("cargos", ref owner));
        Assert.Equal(7, server.AS_RowRequest("cargos", 7, 0, ref owner));
        server.AS_Execute("cargos", "delete cargos", ref parameters, ref owner);
        // AS_Execute writes the command text into Params.
        Assert.Equal("delete cargos", parameters);
        server.Dispose();
    }

    [Fact]
    public void ForwardsTheGeneralOperations()
    {
        KNmRdncp server = Connect();
        object dataOut;
        string error;
        Assert.Equal(2, server.Generic(new object[] { "a", "b" }, out dataOut));
        Assert.Equal(new object[] { "a", "b" }, dataOut);
        // The server runs on this machine, so its clock should be within a minute of the local
        // one.
        Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        server.ActualizarSalidas("NM001");
        server.BuscarPathProgramaArreglo(new object[] { "NM001" }, "p", "t", "c", out dataOut);
        // The service appends the params, the user type and the user code to the given array.
        Assert.Equal(new object[] { "NM001", "p", "t", "c" }, dataOut);
        Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
        server.AsignaEmpresa(new object[] { "01" });
        Assert.Equal(0, server.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
        Assert.Equal(new object[] { "select 1" }, dataOut);
        Assert.Equal("", error);
        server.Dispose();
    }

    [Fact]
    public void ReconnectsAndLogsInAgainAfterTheServerRestarts()
    {
        KNmRdncp server = Connect();
        object owner = null, parameters = "", dataOut;
        int errors, records;
        string error;
        // The provider data lives in the static dictionary, so it outlives the host restart that
        // follows.
        server.AS_ApplyUpdates("reconexion", "datos", -1, out errors, ref owner);
        host.Close();
        // The new host has new sessions with no login, so the next call only succeeds if KNmRdncp
        // reconnects and logs in again.
        host = Open();
        Assert.Equal("datos", server.AS_GetRecords("reconexion", -1, out records, 0, "", ref parameters, ref owner));
        host.Close();
        host = Open();
        Assert.Equal(0, server.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
        Assert.Equal(new object[] { "select 1" }, dataOut);
        server.Dispose();
    }

    [Fact]
    public void DisposeClosesTheChannel()
    {
        KNmRdncp server = Connect();
        server.Dispose();
        // Once the object is disposed, calls on it are expected to fail as COMException.
        Assert.Throws<COMException>(() => server.BuscarFechaServidor());
    }

    [Fact]
    public void FailsAsCOMExceptionBeforeSetAppserverOrLogin()
    {
        Assert.Throws<COMException>(() => new KNmRdncp().BuscarFechaServidor());
        KNmRdncp server = new KNmRdncp();
        server.Set_Appserver(Address, "KNmRdncpWCF");
        object owner = null, parameters = "";
        int records;
        COMException ex = Assert.Throws<COMException>(() => server.AS_GetRecords("empleados", -1, out records, 0, "", ref parameters, ref owner));
        // The service's FaultException text becomes the COMException message unchanged.
        Assert.Equal("A login is needed before any other call", ex.Message);
        server.Dispose();
    }

    [Fact]
    public void SendsDBNullAsAnEmptyStringAndWrapsPlainValues()
    {
        KNmRdncp server = Connect();
        object dataOut, owner = null, parameters = DBNull.Value;
        int records;
        // DBNull is expected to arrive at the service as an array holding one empty string, so
        // Generic returns length 1.
        Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
        Assert.Equal(new object[] { "" }, dataOut);
        Assert.Equal("", server.AS_DataRequest("cargos", DBNull.Value));
        // The provider "vacio" is never stored, so no records come back, and a null command text
        // is accepted.
        server.AS_GetRecords("vacio", -1, out records, 0, null, ref parameters, ref owner);
        Assert.Equal(0, records);
        parameters = 5;
        server.AS_GetRecords("vacio", -1, out records, 0, null, ref parameters, ref owner);
        // A plain value such as 5 also comes back as an empty string.
        Assert.Equal("", parameters);
        server.Dispose();
    }

    [Fact]
    public void ReportsAWrongTypedArgumentAsCOMException()
    {
        KNmRdncp server = Connect();
        object dataOut;
        // An int where an array is expected gives an InvalidCastException, and its text starts the
        // COMException message.
        Assert.StartsWith("System.InvalidCastException", Assert.Throws<COMException>(() => server.AS_DataRequest("empleados", 12)).Message);
        Assert.StartsWith("System.InvalidCastException", Assert.Throws<COMException>(() => server.Generic(12, out dataOut)).Message);
        server.Dispose();
    }
}
