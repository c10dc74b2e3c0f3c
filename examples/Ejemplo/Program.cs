// Hace la parte del cliente Kactus: crea KNmEntfo, se conecta, ingresa y consulta el servidor.
// Uso: Ejemplo.exe <dirección base> <usuario> <clave>
using System;
using KNmEntfoBD;

class Program
{
    /// <summary>
    /// Expects three arguments; with fewer, indexing args throws IndexOutOfRangeException.
    /// </summary>
    static void Main(string[] args)
    {
        using (var kactus = new KNmEntfo())
        {
            kactus.Set_Appserver(args[0], "KNmEntfoWCF");
            // A result of 1 means the login was refused, and error holds the reason.
            if (kactus.ProgramLogin(new object[] { args[1], args[2] }, out _, out var error) == 1)
            {
                Console.WriteLine("Ingreso rechazado: " + error);
                return;
            }
            Console.WriteLine("Fecha del servidor: " + kactus.BuscarFechaServidor());
            Console.WriteLine("Proveedores: " + kactus.AS_GetProviderNames());
        }
    }
}
