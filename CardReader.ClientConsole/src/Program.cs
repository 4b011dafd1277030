/*
 * Runs an interactive console session against a card reader service through a Client.Proxy, whose
 * address is chosen by whether the process is 64-bit. It first calls CheckAccess and stops if that
 * returns anything. Otherwise it prints the offline path, the current reader, the client
 * descriptor and the device list. The user then picks a device by index, and the program finds a
 * port for it and sets the device up on that port. After that it reads card data once per entered
 * line until "exit" or end of input. Every proxy call blocks on .Result, and any failure outside
 * the access check reaches the outer catch, which prints the whole exception chain.
 */
#region

using System;
using System.Linq;

#endregion

namespace CardReader.ClientConsole
{
    internal class Program
    {
        private static void Main()
        {
            try
            {
                var proxy = new Client.Proxy(Gradient.DeviceService.Interfaces.Settings.GetServiceUri(Environment.Is64BitProcess));
                Console.WriteLine("CardReader Client Console");
                Console.WriteLine("=========================");
                Console.WriteLine();

                try
                {
                    // Only a null result lets the session go on; a non-null result has its message
                    // printed and ends the program. Errors from this call are handled here and
                    // show just the message, without the stack trace the outer handler prints.
                    var checkAccess = proxy.CheckAccess().Result;
                    if (checkAccess != null)
                    {
                        Console.WriteLine(checkAccess.Message);
                        return;
                    }
                }
                catch (Exception x)
                {
                    Console.WriteLine(x.Message);
                    return;
                }

                Console.WriteLine("Offline Path:   {0}", proxy.GetOfflinePath().Result);
                Console.WriteLine("Current Reader: {0}", proxy.GetCurrentReader().Result);
                Console.WriteLine();

                var clientDescriptor = proxy.GetClientDescriptor().Result;
                Console.WriteLine("List of devices:");
                Console.WriteLine("-------------------------------------------");
                Console.WriteLine(clientDescriptor?.ToString() ?? "No client descriptor found!");
                Console.WriteLine("-------------------------------------------");

                Console.WriteLine("List of devices:");
                Console.WriteLine("-------------------------------------------");
                // A null device list ends the program, but an empty one does not. With an empty
                // list, no index passes the range check below, so the prompt repeats until input
                // ends.
                var devices = proxy.GetDevices().Result?.ToList();
                if (devices == null)
                {
                    Console.WriteLine("No devices found!");
                    return;
                }
                // The printed indices start at 0 and match positions in devices, which the
                // selection below indexes directly. With three devices, for example, only 0, 1 and
                // 2 select one.
                var indexDevice = 0;
                foreach (var device in devices)
                {
                    Console.WriteLine("- {0} : {1}", indexDevice++, device.UniqueName);
                }
                Console.WriteLine("-------------------------------------------");

                var selectedDevice = default(Core.Model.DeviceData);
                while (selectedDevice == null)
                {
                    Console.WriteLine("Enter index of device:");
                    int index;
                    // The end of the input ends the session. Input that cannot be parsed becomes
                    // -1, which the range check below always rejects, so the prompt repeats.
                    var line = Console.ReadLine();
                    if (line == null)
                    {
                        return;
                    }
                    if (!int.TryParse(line, out index))
                    {
                        index = -1;
                    }
                    Console.WriteLine("-------------------------------------------");

                    selectedDevice = devices.Count > index && index >= 0 ? devices[index] : null;
                    if (selectedDevice == null)
                    {
                        Console.WriteLine("Device not found, please retry!");
                        Console.WriteLine("-------------------------------------------");
                    }
                    else
                    {
                        Console.WriteLine("{0}:{1} - {2}", selectedDevice.Manufacturer, selectedDevice.UniqueName, selectedDevice.Description);
                        Console.WriteLine("-------------------------------------------");
                    }
                }
                Console.WriteLine("-------------------------------------------");

                Console.WriteLine("Search automatically for port. Please wait...");
                // The same literal 1 goes to both FindPortAutomatically and Setup. The port
                // returned here is passed unchanged to Setup without any check of its value.
                var port = proxy.FindPortAutomatically(selectedDevice.UniqueName, 1).Result;
                Console.WriteLine("Port found - please use port: {0}", port);
                Console.WriteLine("-------------------------------------------");

                Console.WriteLine("-------------------------------------------");
                Console.WriteLine("Setup card reader. Please wait...");
                // A false result ends the program before any card data is requested.
                var bSetup = proxy.Setup(selectedDevice.UniqueName, 1, port).Result;
                if (!bSetup)
                {
                    Console.WriteLine("Error on Setup device - press any key to exit.");
                    Console.WriteLine("-------------------------------------------");
                    return;
                }
                Console.WriteLine("Card reader successfully initialized.");
                Console.WriteLine("-------------------------------------------");

                Console.WriteLine("-------------------------------------------");
                Console.WriteLine("List of available card reader options:");
                while (true)
                {
                    Console.WriteLine(Environment.NewLine);
                    Console.WriteLine("-------------------------------------------");
                    Console.WriteLine("Please press anykey to get data from card reader.");
                    Console.WriteLine("Typing 'exit' to finish the program.");
                    Console.WriteLine("-------------------------------------------");
                    Console.WriteLine(Environment.NewLine);

                    // Any line other than "exit" triggers one read, and that includes an empty
                    // line.
                    var command = Console.ReadLine();
                    // The match ignores case but not surrounding spaces, so "EXIT" ends the loop
                    // and " exit" does not. A null line at end of input ends it too.
                    if (command == null || !String.IsNullOrWhiteSpace(command) && String.Compare(command, "exit", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        break;
                    }

                    // A null result prints a notice and returns to the prompt instead of ending
                    // the loop.
                    var result = proxy.GetData(false, null, null).Result;
                    if (result == null)
                    {
                        Console.WriteLine("No data found!");
                        continue;
                    }
                    Console.WriteLine("-------------------------------------------");
                    Console.WriteLine(result);
                    Console.WriteLine("-------------------------------------------");
                    Console.WriteLine(Environment.NewLine);
                }
            }
            catch (Exception x)
            {
                ShowException(x);
                // ShowException leaves the console in its last error color, so the color is set to
                // white here before the closing prompt.
                Console.ForegroundColor = ConsoleColor.White;
                Console.Write("Taste zum Beenden...");
                // Waiting for a key keeps the error output visible before the process exits. Only
                // this error path waits this way.
                Console.ReadKey();
            }
        }

        /// <summary>
        /// Writes the message in red and the stack trace in yellow, then recurses into
        /// InnerException. An AggregateException thrown by .Result is therefore printed together
        /// with every exception it wraps along the chain. The console color is not restored here.
        /// </summary>
        internal static void ShowException(Exception exception)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(exception.Message);
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine(exception.StackTrace);
            if (exception.InnerException != null)
            {
                ShowException(exception.InnerException);
            }
        }
    }
}
