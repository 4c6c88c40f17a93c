// Plays the COM caller: Example.exe host:port service user password sql
namespace Example
{
    using System;
    using KNmPPtECBD;

    public static class Example
    {
        public static void Main(string[] args)
        {
            // KNmPPtEC is pointed at a server with Set_Appserver(host:port, service) before any
            // other call; the tests expect calls made before that to throw COMException.
            KNmPPtEC gateway = new KNmPPtEC();
            object dataOut;
            string error;
            gateway.Set_Appserver(args[0], args[1]);
            // A result of 1 means the server refused, and error holds its text; otherwise dataOut
            // carries the server's array.
            int result = gateway.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + result + " " + (result == 1 ? error : string.Join(",", (object[]) dataOut)));
            // The SQL is sent only after a successful login, because the tests' server faults
            // every call on a session that has not logged in.
            if (result == 0)
            {
                Console.WriteLine("BuscarFechaServidor: " + gateway.BuscarFechaServidor());
                result = gateway.EjecutarSQL(new object[] { args[4] }, out dataOut, out error);
                Console.WriteLine("EjecutarSQL: " + result + " " + (result == 1 ? error : string.Join(",", (object[]) dataOut)));
            }
            // The tests expect calls made after Dispose to throw COMException.
            gateway.Dispose();
        }
    }
}
