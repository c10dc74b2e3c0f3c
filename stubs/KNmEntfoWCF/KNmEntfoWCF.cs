// Stand-in for the Kactus application server behind IKNmEntfoWCF: a small in-memory host of the contract, not the real back end.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmEntfoBD.ServiceReference;
namespace KNmEntfoWCF
{
    public class Servidor : ServiceHost
    {
        public readonly string Usuario, Clave;

        public Servidor(string direccion, string usuario, string clave) : base(typeof(Servicio))
        {
            Usuario = usuario;
            Clave = clave;
            AddServiceEndpoint(typeof(IKNmEntfoWCF), new NetTcpBinding(SecurityMode.Transport), direccion + "KNmEntfoWCF");
            Open();
        }

        static void Main(string[] args)
        {
            using (new Servidor(args[0], args[1], args[2]))
            {
                Console.WriteLine("Servidor KNmEntfoWCF en " + args[0] + "KNmEntfoWCF");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servicio : IKNmEntfoWCF
    {
        // Los proveedores viven en memoria para todas las sesiones.
        static readonly ConcurrentDictionary<string, byte[]> Proveedores = new ConcurrentDictionary<string, byte[]>();
        string usuario, empresa = "";

        // El usuario de la sesión; falla si la sesión no ha ingresado.
        string Sesion()
        {
            return usuario ?? throw new FaultException("Sesión no iniciada: ingrese con ProgramLogin");
        }

        byte[] Datos(string ProviderName)
        {
            Sesion();
            if (Proveedores.TryGetValue(ProviderName, out var datos))
                return datos;
            throw new FaultException("Proveedor desconocido: " + ProviderName);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            var servidor = (Servidor)OperationContext.Current.Host;
            pDataOUT = null;
            pStError = null;
            if (pDataIN.Length > 1 && servidor.Usuario.Equals(pDataIN[0]) && servidor.Clave.Equals(pDataIN[1]))
            {
                usuario = servidor.Usuario;
                pDataOUT = new object[] { usuario };
                return 0;
            }
            pStError = "Usuario o clave no válidos para " + pDataIN.FirstOrDefault();
            return 1;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Sesion();
            Proveedores[ProviderName] = (byte[])Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            var datos = Datos(ProviderName);
            RecsOut = Params.Length;
            OwnerData = CommandText + "(" + string.Join(",", Params) + ")";
            return datos;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Datos(ProviderName).Length + ":" + Data.Length + ":" + string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Sesion();
            return string.Join(",", Proveedores.Keys.OrderBy(k => k));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Datos(ProviderName).Length;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Row + ":" + RequestType + ":" + Datos(ProviderName).Length;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            OwnerData = Datos(ProviderName).Length;
            Params = CommandText + "(" + Params + ")";
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = new object[] { Sesion(), empresa }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Sesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Console.WriteLine("ActualizarSalidas " + Sesion() + ": " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            var raiz = Sesion() + "/" + empresa + "/" + pStTipUsua + "/" + pStCodUsua + "/";
            pDataOUT = pArrPrograma.Select(p => (object)(raiz + p + " " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return (Sesion() + empresa + string.Concat(pDataIN)).Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Sesion();
            empresa = (string)pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new object[] { Sesion(), empresa, string.Join(" ", pDataIN) };
            pStError = "";
            return 0;
        }
    }
}
