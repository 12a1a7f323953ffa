// Stand-in for the installer setup.exe, a vendor's setup program that does not run here. It prints
// the arguments it was given; with /qn among them it installs without asking and exits 0, otherwise
// it asks on the console and exits 0 on y, 1602 (the user cancelled) on anything else.
using System;

namespace setup
{
    class Program
    {

        static Int32 Main(string[] Args)
        {

            String Arguments = String.Join(" ", Args);

            Console.WriteLine(Arguments);

            if (Arguments.Contains("/qn"))
            {
                return 0;
            }

            Console.Write("Install? [y/n] ");

            if (Console.ReadLine() == "y")
            {
                return 0;
            }

            return 1602;

        }

    }
}
