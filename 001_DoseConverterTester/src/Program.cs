/*
 * Reads the XML file named by the single command-line argument, passes its whole text to
 * DoseConverter.GetDssnKortdose, and prints the result's DssnKortdoseResult, Dssn and Kortdose
 * fields before waiting for ENTER.
 */
using System;
using Alvitia.DoseConverter;

namespace DoseConverterTester
{
    class Program
    {
        static void Main(string[] args)
        {
            // Any argument count other than one prints the usage line and exits before any file is
            // read.
            if (args.Length != 1)
            {
                Console.WriteLine("Usage: DoseConverterTester inputfile.xml");
                return;
            }

            string fileName = args[0];
            Alvitia.DoseConverter.DoseConverter doseConverter = new Alvitia.DoseConverter.DoseConverter();

            string xml = ReadInputFile(fileName);

            var result = doseConverter.GetDssnKortdose(xml);

            Console.WriteLine(string.Format("\nGetDssnKortdose result: {0}", result.DssnKortdoseResult));

            Console.WriteLine(string.Format("\nDssn result: {0}", result.Dssn));

            Console.WriteLine(string.Format("\nKortdose result: {0}", result.Kortdose));

            Console.WriteLine("\n\nPress ENTER to end");
            Console.ReadLine();

        }

        static private string ReadInputFile(string filename)
        {            
            // A missing or unreadable file throws here, and nothing catches it, so the program
            // ends.
            return System.IO.File.ReadAllText(filename);
        }
    }
}
