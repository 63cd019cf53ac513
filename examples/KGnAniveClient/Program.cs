// Drives KGnAnive as its COM client does: KGnAniveClient <address> <port> <user> <query>
using System;
using KGnAniveBD;

namespace KGnAniveClient
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Needs four arguments; a missing one throws IndexOutOfRangeException when first read,
            // so a missing query fails only after a successful login.
            KGnAnive client = new KGnAnive();
            client.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            int result = client.ProgramLogin(new object[] { args[2] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + result + " " + error);
            if (result == 0)
            {
                Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());
                result = client.EjecutarSQL(new object[] { args[3] }, out dataOut, out error);
                // dataOut can come back null; the ?? hands Join an empty array so the line still
                // prints.
                Console.WriteLine("EjecutarSQL: " + result + " " + string.Join(" | ", (object[])dataOut ?? new object[0]) + " " + error);
            }
            client.Dispose();
        }
    }
}
