/*
 * Runs the KNmEntfo client against an in-process Servidor and checks what each call returns. The
 * Anfitrion fixture starts one server on a free loopback port, shared by every test in
 * KNmEntfoTests. Conectar only points a client at an address, and Ingresar also logs in as
 * admin/secreto. Guardar stores UTF-8 bytes under a provider name with AS_ApplyUpdates, and Leer
 * reads them back with AS_GetRecords. Provider data stays on the server across sessions, so each
 * test uses its own provider name. Tests that close a server start a private one on another
 * address first.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using KNmEntfoBD;
using KNmEntfoWCF;
using Xunit;

public class Anfitrion : IDisposable
{
    public readonly string Direccion = NuevaDireccion();
    readonly Servidor servidor;

    public Anfitrion() { servidor = new Servidor(Direccion, "admin", "secreto"); }

    public static string NuevaDireccion()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        var puerto = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return "net.tcp://localhost:" + puerto + "/";
    }

    /// <summary>
    /// Runs once, after every test in the class has finished.
    /// </summary>
    public void Dispose() { servidor.Close(); }
}

public class KNmEntfoTests : IClassFixture<Anfitrion>
{
    readonly string direccion;

    public KNmEntfoTests(Anfitrion anfitrion) { direccion = anfitrion.Direccion; }

    /// <summary>
    /// Leaves the session unauthenticated, which the refusal and fault tests depend on.
    /// </summary>
    static KNmEntfo Conectar(string direccion)
    {
        var k = new KNmEntfo();
        k.Set_Appserver(direccion, "KNmEntfoWCF");
        return k;
    }

    static KNmEntfo Ingresar(string direccion)
    {
        var k = Conectar(direccion);
        Assert.Equal(0, k.ProgramLogin(new object[] { "admin", "secreto" }, out _, out _));
        return k;
    }

    static void Guardar(KNmEntfo k, string proveedor, string datos)
    {
        object dueño = null;
        k.AS_ApplyUpdates(proveedor, Encoding.UTF8.GetBytes(datos), 0, out _, ref dueño);
    }

    /// <summary>
    /// Count -1 and CommandText "sel" are fixed. The server reports "sel(...)" through OwnerData.
    /// Params is expected to come back as an empty string.
    /// </summary>
    static string Leer(KNmEntfo k, string proveedor, object parametros, out object dueño)
    {
        dueño = null;
        var datos = k.AS_GetRecords(proveedor, -1, out _, 0, "sel", ref parametros, ref dueño);
        Assert.Equal("", parametros);
        return Encoding.UTF8.GetString((byte[])datos);
    }

    [Fact]
    public void ProgramLogin_AnswersUserOrRefusal()
    {
        using (var k = Conectar(direccion))
        {
            // A wrong password gives 1. The error text names the first element of the login data.
            Assert.Equal(1, k.ProgramLogin(new object[] { "admin", "otra" }, out _, out var error));
            Assert.Equal("Usuario o clave no válidos para admin", error);
            Assert.Equal(0, k.ProgramLogin(new object[] { "admin", "secreto" }, out var salida, out _));
            Assert.Equal(new object[] { "admin" }, salida);
        }
        // Uses a private server so that closing it leaves the shared fixture running. Logging in
        // again on the dead channel is expected to return 1 with an error, not to throw.
        var otra = Anfitrion.NuevaDireccion();
        var servidor = new Servidor(otra, "admin", "secreto");
        using (var k = Ingresar(otra))
        {
            servidor.Close();
            Assert.Equal(1, k.ProgramLogin(new object[] { "admin", "secreto" }, out _, out var error));
            Assert.NotEqual("", error);
        }
    }

    [Fact]
    public void AS_GetRecords_SendsParamsAsArray()
    {
        using (var k = Ingresar(direccion))
        {
            Guardar(k, "leer", "paquete");
            // An array is sent element by element, giving "sel(a,2)". A scalar becomes a
            // one-element array, giving "sel(x)". DBNull becomes an empty array, giving "sel()".
            Assert.Equal("paquete", Leer(k, "leer", new object[] { "a", 2 }, out var dueño));
            Assert.Equal("sel(a,2)", dueño);
            Leer(k, "leer", "x", out dueño);
            Assert.Equal("sel(x)", dueño);
            Leer(k, "leer", DBNull.Value, out dueño);
            Assert.Equal("sel()", dueño);
        }
    }

    [Fact]
    public void AS_ApplyUpdates_KeepsDelta()
    {
        using (var k = Ingresar(direccion))
        {
            object dueño = "dueño";
            var r = k.AS_ApplyUpdates("aplicar", Encoding.UTF8.GetBytes("delta"), 0, out var errores, ref dueño);
            // The server returns null, which the client is expected to hand back as DBNull.
            // OwnerData keeps "dueño" because the server never assigns it.
            Assert.Equal(DBNull.Value, r);
            Assert.Equal(0, errores);
            Assert.Equal("dueño", dueño);
            Assert.Equal("delta", Leer(k, "aplicar", DBNull.Value, out _));
        }
    }

    [Fact]
    public void OtherProviderCalls_Answer()
    {
        using (var k = Ingresar(direccion))
        {
            Guardar(k, "otros", "1234");
            Assert.Contains("otros", ((string)k.AS_GetProviderNames()).Split(','));
            object dueño = null;
            // "1234" is stored as 4 bytes. GetParams, RowRequest and Execute therefore all report
            // 4.
            Assert.Equal(4, k.AS_GetParams("otros", ref dueño));
            Assert.Equal("fila:3:4", k.AS_RowRequest("otros", "fila", 3, ref dueño));
            // DBNull arrives as a one-element array whose element formats as empty, giving "4:1:".
            Assert.Equal("4:1:", k.AS_DataRequest("otros", DBNull.Value));
            Assert.Equal("4:2:a,b", k.AS_DataRequest("otros", new object[] { "a", "b" }));
            object parametros = "p";
            k.AS_Execute("otros", "ejecutar", ref parametros, ref dueño);
            Assert.Equal("ejecutar(p)", parametros);
            Assert.Equal(4, dueño);
        }
    }

    [Fact]
    public void Generic_SendsDBNullAsEmpty()
    {
        using (var k = Ingresar(direccion))
        {
            // The count 1 is the server's pDataIN.Length. The output is the user, the session's
            // company (still ""), and DBNull turned into one "" element.
            Assert.Equal(1, k.Generic(DBNull.Value, out var salida));
            Assert.Equal(new object[] { "admin", "", "" }, salida);
        }
    }

    [Fact]
    public void BuscarFechaServidor_AnswersServerDate()
    {
        // A margin of one minute either side is allowed around the local clock, because the server
        // runs in the same process.
        using (var k = Ingresar(direccion))
            Assert.InRange(k.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void AsignaEmpresa_And_ActualizarSalidas_ReachServer()
    {
        // The in-process server writes ActualizarSalidas to Console, so output is captured here
        // and restored in finally before the assertion.
        var consola = Console.Out;
        var escrito = new StringWriter();
        try
        {
            Console.SetOut(escrito);
            using (var k = Ingresar(direccion))
            {
                k.AsignaEmpresa(new object[] { "E01" });
                k.Generic(new object[] { "g" }, out var salida);
                Assert.Equal(new object[] { "admin", "E01", "g" }, salida);
                k.ActualizarSalidas("NM001");
            }
        }
        finally { Console.SetOut(consola); }
        Assert.Contains("ActualizarSalidas admin: NM001", escrito.ToString());
    }

    [Fact]
    public void PathRmtAndSql_Answer()
    {
        using (var k = Ingresar(direccion))
        {
            k.AsignaEmpresa(new object[] { "E02" });
            k.BuscarPathProgramaArreglo(new object[] { "NM001" }, "-x", "A", "U1", out var rutas);
            Assert.Equal(new object[] { "admin/E02/A/U1/NM001 -x" }, rutas);
            // The result is the length of "admin" + "E02" + "rmt", which is 11.
            Assert.Equal("adminE02rmt".Length, k.GenerarRMT(new object[] { "rmt" }));
            Assert.Equal(0, k.EjecutarSQL(new object[] { "select", "1" }, out var filas, out var error));
            Assert.Equal(new object[] { "admin", "E02", "select 1" }, filas);
            Assert.Equal("", error);
        }
    }

    [Fact]
    public void LostSession_LogsInAgain()
    {
        // Each restart at the same address drops the server session, but the stored provider data
        // survives. The client is expected to log in again without being asked.
        var otra = Anfitrion.NuevaDireccion();
        var servidor = new Servidor(otra, "admin", "secreto");
        using (var k = Ingresar(otra))
        {
            Guardar(k, "perdida", "datos");
            servidor.Close();
            servidor = new Servidor(otra, "admin", "secreto");
            Assert.Equal("datos", Leer(k, "perdida", DBNull.Value, out _));
            servidor.Close();
            servidor = new Servidor(otra, "admin", "secreto");
            Assert.Equal(0, k.EjecutarSQL(new object[] { "sql" }, out var filas, out _));
            // The new session starts with an empty company, so "" appears where "E02"-style values
            // would.
            Assert.Equal(new object[] { "admin", "", "sql" }, filas);
            servidor.Close();
            // With the password changed to "nueva", the automatic re-login is refused. The refusal
            // message surfaces as a COMException.
            servidor = new Servidor(otra, "admin", "nueva");
            var ex = Assert.Throws<COMException>(() => Leer(k, "perdida", DBNull.Value, out _));
            Assert.Equal("Usuario o clave no válidos para admin", ex.Message);
        }
        // Closes whichever server the variable last holds.
        servidor.Close();
    }

    [Fact]
    public void ServerFault_ReachesCallerAsCOMException()
    {
        using (var k = Conectar(direccion))
        {
            // Without a login, the server's fault text becomes the COMException message.
            var ex = Assert.Throws<COMException>(() => k.AS_GetProviderNames());
            Assert.Equal("Sesión no iniciada: ingrese con ProgramLogin", ex.Message);
        }
    }

    [Fact]
    public void Dispose_ClosesChannel()
    {
        var k = Ingresar(direccion);
        k.Dispose();
        // After Dispose, a call is expected to fail with a COMException whose message mentions
        // ObjectDisposedException.
        var ex = Assert.Throws<COMException>(() => k.BuscarFechaServidor());
        Assert.Contains("ObjectDisposedException", ex.Message);
    }
}
