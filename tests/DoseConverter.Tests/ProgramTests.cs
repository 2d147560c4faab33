/*
 * Runs the DoseConverterTester console program in-process and checks what it prints, then
 * round-trips a reference element through the generated XML types. RunMain finds the non-public
 * static Main by reflection, swaps console output for a string writer and gives it empty input
 * before invoking it.
 */
namespace DoseConverter.Tests
{
    using System;
    using System.IO;
    using System.Reflection;
    using Alvitia.DoseConverter.DataModel.Stds;
    using Xml.Schema.Linq;
    using Xunit;

    public class ProgramTests
    {
        private static string RunMain(params string[] args)
        {
            // Main is not public, so the lookup needs the NonPublic binding flag.
            MethodInfo main = Assembly.Load("DoseConverterTester").GetType("DoseConverterTester.Program")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            StringWriter output = new StringWriter();
            // Each call installs a fresh writer, so the returned text holds only what this run of
            // Main printed.
            Console.SetOut(output);
            // Empty input makes any line read in Main hit end of input instead of waiting on a
            // terminal.
            Console.SetIn(new StringReader(""));
            main.Invoke(null, new object[] { args });
            return output.ToString();
        }

        [Fact]
        public void MainPrintsResultDssnAndKortdoseForTheExampleFile()
        {
            // example.xml has to sit beside the test binaries in the output directory.
            string output = RunMain(Path.Combine(AppContext.BaseDirectory, "example.xml"));

            Assert.Contains("GetDssnKortdose result: Success", output);
            Assert.Contains("Dssn result: 1 tablett morgen og 1 tablett kveld daglig", output);
            Assert.Contains("Kortdose result: <Kortdose V=\"2\" DN=\"1 morgen og 1 kveld\"", output);
        }

        [Fact]
        public void MainPrintsUsageForAWrongArgumentCount()
        {
            Assert.Contains("Usage: DoseConverterTester inputfile.xml", RunMain());
            // Zero arguments and two arguments both print the usage line.
            Assert.Contains("Usage: DoseConverterTester inputfile.xml", RunMain("a.xml", "b.xml"));
        }

        [Fact]
        public void RefRoundTripsThroughXRootNamespace()
        {
            XRootNamespace root = XRootNamespace.Parse("<REF xmlns=\"http://www.kith.no/xmlstds\" V=\"http://example.org/a\"/>");
            Assert.Equal(new Uri("http://example.org/a"), root.REF.V);

            root.REF.V = new Uri("http://example.org/b");
            StringWriter saved = new StringWriter();
            root.Save(saved);
            REF parsed = REF.Parse(saved.ToString());
            Assert.Equal(new Uri("http://example.org/b"), parsed.V);

            StringWriter savedAgain = new StringWriter();
            ((REF)parsed.Clone()).Save(savedAgain);
            Assert.Equal(new Uri("http://example.org/b"), XRootNamespace.Load(new StringReader(savedAgain.ToString())).REF.V);

            // An element with no namespace is rejected with LinqToXsdException.
            Assert.Throws<LinqToXsdException>(() => XRootNamespace.Parse("<Doseringer/>"));
        }
    }
}
