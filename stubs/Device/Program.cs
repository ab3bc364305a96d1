// The phone stand-in as a program: `dotnet run --project stubs/Device`, commands on standard input.
using System;
using System.IO;

namespace MiraDor.Device
{
    public static class Program
    {
        public static void Main()
        {
            var dataFolder = Environment.GetEnvironmentVariable("MIRADOR_DEVICE_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "device-data");
            var output = Console.Out;
            // The app's own console writes go to the log (standard error), as on a phone.
            Console.SetOut(Console.Error);
            using (var session = Session.Start(dataFolder, output))
            {
                string line;
                while (!session.Ended && (line = Console.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0)
                    {
                        session.Send(line);
                    }
                }
            }
        }
    }
}
