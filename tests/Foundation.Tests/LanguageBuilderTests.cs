using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Foundation.Tests
{
    public class LanguageBuilderTests
    {
        /// <summary>
        /// Runs the LanguageBuilder program in-process through its entry point, so its files can be
        /// checked directly.
        /// </summary>
        private static readonly MethodInfo Main = Assembly.Load("LanguageBuilder").EntryPoint;

        private static string NewFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "lb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static void Run(params string[] args)
        {
            try
            {
                Main.Invoke(null, new object[] { args });
            }
            catch (TargetInvocationException ex)
            {
                // Unwrapping lets Assert.Throws see the builder's own exception type rather than
                // TargetInvocationException.
                throw ex.InnerException;
            }
        }

        [Fact]
        public void Builds_lookup_class_and_translated_schema_from_language_xml()
        {
            var dir = NewFolder();
            var xsd = Path.Combine(dir, "en.xsd");
            // The phrase text "Start date" is an element name; in the translated schema it must
            // become "Start_Datum".
            File.WriteAllText(xsd, "<xs:schema id=\"en\"><xs:element name=\"Start date\"/><xs:include schemaLocation=\"/en.xsd\"/></xs:schema>");
            File.SetLastWriteTime(xsd, DateTime.Now.AddMinutes(-5));
            var xml = Path.Combine(dir, "lang.xml");
            File.WriteAllText(xml, "<?xml version=\"1.0\"?><Translation>" +
                "<Phrase ID=\"START_DATE\" Cleaned=\"True\"><en>Start date</en><de>Start Datum</de></Phrase>" +
                "<!-- note --><Phrase ID=\"STOP\"><en>Stop &amp; go</en><de>Halt</de></Phrase></Translation>");
            var cs = Path.Combine(dir, "LanguageLookup.cs");

            Run(xml, cs, xsd);

            var code = File.ReadAllText(cs);
            Assert.Contains("public const string START_DATE = \"START_DATE\";", code);
            Assert.Contains("/// <summary> Has been cleaned True", code);
            // STOP has no Cleaned attribute, so it must be written as False.
            Assert.Contains("/// <summary> Has been cleaned False", code);
            Assert.Contains("/// <para>en = Stop &amp; go</para>", code);
            // Each language element becomes an upper-cased constant holding its code.
            Assert.Contains("public const string DE = \"de\";", code);
            // The builder must write de.xsd beside en.xsd. The path is joined with a backslash, so
            // this check needs Windows paths.
            var de = File.ReadAllText(Path.GetDirectoryName(xsd) + "\\" + "de.xsd");
            Assert.Contains("id=\"de\"", de);
            Assert.Contains("name=\"Start_Datum\"", de);
            // The include's schemaLocation must be renamed to the new language as well.
            Assert.Contains("/de.xsd", de);
        }

        [Fact]
        public void Lookup_class_newer_than_xml_is_left_alone()
        {
            var dir = NewFolder();
            var xml = Path.Combine(dir, "lang.xml");
            File.WriteAllText(xml, "<?xml version=\"1.0\"?><Translation><Phrase ID=\"A\"><en>A</en></Phrase></Translation>");
            // Backdating the xml makes the existing lookup class newer, so the builder must leave
            // it untouched.
            File.SetLastWriteTime(xml, DateTime.Now.AddMinutes(-5));
            var cs = Path.Combine(dir, "LanguageLookup.cs");
            File.WriteAllText(cs, "unchanged");
            var xsd = Path.Combine(dir, "en.xsd");
            File.WriteAllText(xsd, "<xs:schema id=\"en\"/>");

            Run(xml, cs, xsd);

            Assert.Equal("unchanged", File.ReadAllText(cs));
        }

        [Fact]
        public void Duplicate_phrase_id_and_wrong_argument_count_stop_the_build()
        {
            var dir = NewFolder();
            var xml = Path.Combine(dir, "lang.xml");
            File.WriteAllText(xml, "<?xml version=\"1.0\"?><Translation>" +
                "<Phrase ID=\"A\"><en>A</en></Phrase><Phrase ID=\"A\"><en>B</en></Phrase></Translation>");

            // Two phrases with ID "A" must stop the build with ArgumentException.
            Assert.Throws<ArgumentException>(() => Run(xml, Path.Combine(dir, "L.cs"), Path.Combine(dir, "en.xsd")));
            // A single argument must also throw ArgumentException.
            Assert.Throws<ArgumentException>(() => Run(xml));
        }
    }
}
