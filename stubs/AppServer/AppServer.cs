// Stand-in for the application server: a plain IKNmPPtECWCF service with no database behind it, whose
// answers are computed from what it is sent and from its session.
namespace AppServer
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.Threading;
    using KNmPPtECBD.ServiceReference;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class AppServerService : IKNmPPtECWCF
    {
        private bool loggedIn;
        private string company;
        private string program;
        private readonly Dictionary<string, byte[]> packets = new Dictionary<string, byte[]>();
        private readonly List<object[]> processes = new List<object[]>();
        private readonly Dictionary<string, object[]> simulations = new Dictionary<string, object[]>();

        public static ServiceHost Open(string address, string service)
        {
            ServiceHost host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IKNmPPtECWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://" + address + "/" + service);
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            using (Open(args[0], args[1]))
            {
                Console.WriteLine("Escuchando en net.tcp://" + args[0] + "/" + args[1]);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        private void CheckLogin()
        {
            if (!this.loggedIn)
            {
                throw new FaultException("La sesion no ha iniciado sesion con ProgramLogin");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])) || string.IsNullOrEmpty(Convert.ToString(pDataIN[1])))
            {
                pStError = "Usuario o clave vacios";
                return 1;
            }
            this.loggedIn = true;
            pDataOUT = new object[] { pDataIN[0] };
            pStError = "";
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            this.CheckLogin();
            return DateTime.Now;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            this.CheckLogin();
            string statement = Convert.ToString(pDataIN[0]).Trim();
            pDataOUT = null;
            if (statement == "")
            {
                pStError = "Sentencia SQL vacia";
                return 1;
            }
            pDataOUT = new object[] { statement.Split(' ')[0].ToUpperInvariant(), statement };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            this.CheckLogin();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            this.CheckLogin();
            this.company = Convert.ToString(pDataIN[0]);
        }

        public int GenerarRMT(object[] pDataIN)
        {
            this.CheckLogin();
            if (this.company == null)
            {
                throw new FaultException("No hay empresa asignada");
            }
            return this.company.Length + pDataIN.Length;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            this.CheckLogin();
            this.program = pStCodProg;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            this.CheckLogin();
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
            {
                pDataOUT[i] = string.Join("/", this.program, pStTipUsua, pStCodUsua, pArrPrograma[i]) + "?" + pStParams;
            }
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            this.CheckLogin();
            this.processes.Add(pDataIn);
            pDataOut = new object[] { this.processes.Count };
            pStError = "";
            return 0;
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            this.CheckLogin();
            pDataOut = this.processes[Convert.ToInt32(pDataIn[0]) - 1];
            pStError = "";
            return 0;
        }

        public int GrabarSimulacion(object[] pDataIn, out object[] pDataOut, ref string pStError)
        {
            this.CheckLogin();
            this.simulations[Convert.ToString(pDataIn[0])] = pDataIn;
            pDataOut = new object[] { this.simulations.Count };
            return 0;
        }

        public int BorrarSimulacion(object[] pDataIn, out object[] pDataOut, ref string pStError)
        {
            this.CheckLogin();
            bool removed = this.simulations.Remove(Convert.ToString(pDataIn[0]));
            pDataOut = new object[] { this.simulations.Count };
            if (!removed)
            {
                pStError += "No existe la simulacion " + pDataIn[0];
                return 1;
            }
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            this.CheckLogin();
            this.packets[ProviderName] = (byte[]) Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            this.CheckLogin();
            byte[] packet;
            this.packets.TryGetValue(ProviderName, out packet);
            RecsOut = Params.Length;
            OwnerData = CommandText.Trim() + "(" + string.Join(",", Params) + ")";
            return packet;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            this.CheckLogin();
            return ProviderName + "(" + string.Join(",", Data) + ")";
        }

        public object AS_GetProviderNames()
        {
            this.CheckLogin();
            return string.Join(",", this.packets.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            this.CheckLogin();
            return ProviderName + ":" + OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            this.CheckLogin();
            OwnerData = RequestType;
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            this.CheckLogin();
            if (string.IsNullOrEmpty(CommandText))
            {
                throw new FaultException("CommandText vacio en " + ProviderName);
            }
            OwnerData = ProviderName + ":" + CommandText.Trim() + "(" + Params + ")";
        }
    }
}
