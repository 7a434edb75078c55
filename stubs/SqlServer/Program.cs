// Starts the SQL Server stand-in: dotnet run --project stubs/SqlServer -- PORT DATA.sql
using System;
using System.IO;
using System.Threading;

namespace SqlServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            new TdsServer(int.Parse(args[0]), File.ReadAllText(args[1])).Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + args[0] + " with " + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
