using System;
using KNmRdncpBD;

// Does the COM client's part: connects, logs in, asks the server's date.
// Arguments: the appserver's host:port (127.0.0.1:8523) and the user.
class Program
{
    static void Main(string[] args)
    {
        KNmRdncp server = new KNmRdncp();
        server.Set_Appserver(args.Length > 0 ? args[0] : "127.0.0.1:8523", "KNmRdncpWCF");
        object dataOut;
        string error;
        int result = server.ProgramLogin(new object[] { args.Length > 1 ? args[1] : "" }, out dataOut, out error);
        if (result == 0)
        {
            Console.WriteLine("Login: " + result);
            Console.WriteLine("Server date: " + server.BuscarFechaServidor());
        }
        else
        {
            Console.WriteLine("Login: " + result + " " + error);
        }
        server.Dispose();
    }
}
