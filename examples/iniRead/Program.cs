using System;
using solviTec;

namespace iniRead
{
    class Program
    {

        // Prints the value after the prefix args[1] in the file args[0], or 259.
        static void Main(string[] Args)
        {
            Console.WriteLine(new iniReader(Args[0]).getResult(Args[1]));
        }

    }
}
