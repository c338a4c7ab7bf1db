// Stand-in for the Android phone: `dotnet run --project stubs/Device` starts the app on it and
// reads commands, one a line, from standard input (see Commands.cs), printing the screen after
// each. Settings come from the environment (NORRANEX_DEVICE_DIR, NORRANEX_OFFLINE, ...).
using System;

namespace NorraNex.Device
{
    public static class Program
    {
        public static int Main()
        {
            var stdout = Console.Out;
            var phone = Phone.Start(null);
            stdout.Write(phone.StartScreen);
            var interactive = !Console.IsInputRedirected;
            while (!phone.IsOff)
            {
                if (interactive)
                    stdout.Write("> ");
                var line = Console.ReadLine();
                if (line == null)
                    break;
                if (line.Trim().Length == 0)
                    continue;
                if (!interactive)
                    stdout.WriteLine("> " + line.Trim());
                stdout.Write(phone.Run(line));
            }
            phone.Quit();
            return 0;
        }
    }
}
