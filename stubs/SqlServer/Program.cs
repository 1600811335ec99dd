// Stand-in for SQL Server: starts the TDS stand-in on 127.0.0.1 at the port given as the argument.
namespace SqlServerStandIn
{
    using System;
    using System.Threading;

    public static class Program
    {
        public static void Main(string[] args)
        {
            TdsServer server = new TdsServer(args.Length > 0 ? int.Parse(args[0]) : 1433);
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
