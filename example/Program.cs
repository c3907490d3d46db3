using System;
using System.IO;

namespace Example
{
    /// <summary>
    /// The start: reads the commands from the named file or standard input, echoes each and prints its result.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length > 0 && !File.Exists(args[0]))
            {
                Console.Error.WriteLine("error: no file " + args[0]);
                return 1;
            }
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                // Blank and comment lines print nothing.
                string t = line.Trim();
                if (t.Length == 0 || t.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                string result = Host.Execute(line);
                if (result != null) Console.WriteLine(result);
            }
            return 0;
        }
    }
}
