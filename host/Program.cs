using System;

namespace Jalnolin.Host
{
    /// <summary>
    /// The start: boots the program as Unity would, then runs the frame loop on the person's input,
    /// one line each, from standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            HostSettings settings;
            try
            {
                settings = HostSettings.Parse(args);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine("usage: host [--api URL] [--data DIR] [--mode Authoring|Player] [--create-new] [--book FILE] [--scene NAME]");
                return 2;
            }
            var host = new Host(settings);
            host.Start();
            host.RunConsole(Console.In, Console.Out);
            return 0;
        }
    }
}
