/*
 * Runs the conversion when called with no arguments, using mapping.config, Inputdata.csv and
 * Outputdata.csv from the current working directory. With "-version" as the first argument, it
 * prints version and licence lines instead.
 */
using System;
using System.IO;

namespace EKRpunn
{
    class Program
    {
        static void Main(string[] args)
        {
            const string VersionAndDate = "3.0.0 (12 feb 2015)";

            if (args.Length == 0)
            {
                string mappingfile = Path.Combine(Directory.GetCurrentDirectory(), "mapping.config");
                string inputfile = Path.Combine(Directory.GetCurrentDirectory(), "Inputdata.csv");
                string outputfile = Path.Combine(Directory.GetCurrentDirectory(), "Outputdata.csv");
                EKRfiles ekrfiles = new EKRfiles(mappingfile, inputfile, outputfile);
                ekrfiles.ReadAnalyseAndWriteEKR();
            }
            else
            {
                // Only the first argument is checked; any argument other than "-version" falls
                // through, and the program ends without output.
                if (args[0].Equals("-version"))
                {
                    Console.WriteLine("EKRpunn version " + VersionAndDate);
                    Console.WriteLine("Licensed only for use within KRW-verkenner");
                    Console.WriteLine("Author: J. Sample (j.sample@example.com)");
                    Console.WriteLine("Copyright: Sample Engineering (2015)");
                    return;
                }
            }
        }
    }
}
