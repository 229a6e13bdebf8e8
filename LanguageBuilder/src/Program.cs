/*
 * Loads an XML phrase file into shared tables, then writes C# constants for its phrase IDs and a
 * translated copy of an English XSD for each language. The root's non-comment children are
 * phrases, each with an ID attribute and one child element per language. Process compares file
 * timestamps to decide which outputs to rebuild. LoadFromXml fills languages, phraseIDs,
 * translator and dirtyFlag, so it must run before either writer. If the XML is not loaded,
 * languages stays empty and the XSD step writes nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace LanguageBuilder
{
    class Program
    {
        /// <summary>
        /// Maps each phrase ID to its language element names and texts. The writers walk phraseIDs
        /// rather than this sorted map, so their output keeps file order.
        /// </summary>
        public SortedDictionary<string, Dictionary<string, string>> translator = new SortedDictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Holds true for an ID only when its Cleaned attribute equals "true" in any letter case;
        /// it is read only by the generated summary.
        /// </summary>
        public Dictionary<string, bool> dirtyFlag = new Dictionary<string, bool>();
        public List<string> phraseIDs = new List<string>();
        /// <summary>
        /// Filled only from the first non-comment phrase, so a language element that appears only
        /// in later phrases is stored in translator but never written out.
        /// </summary>
        public List<string> languages = new List<string>();

        private void LoadFromXml(string xmlFileToLoad)
        {
            if (!String.IsNullOrEmpty(xmlFileToLoad) && File.Exists(xmlFileToLoad))
            {
                // With no resolver, external resources such as DTDs referenced by the file are not
                // fetched.
                XmlDocument xmldoc = new XmlDocument() { XmlResolver = null };
                xmldoc.Load(xmlFileToLoad);

                bool firstTime = true;
                // Index 1 is the root element when the file starts with an XML declaration.
                foreach (XmlNode testNode in xmldoc.ChildNodes[1].ChildNodes)
                {
                    if (testNode is XmlComment)
                        continue;

                    if (firstTime)
                    {
                        // Get the languages
                        foreach (XmlNode item in testNode.ChildNodes)
                        {
                            if (item is XmlComment)
                                continue;

                            this.languages.Add(item.Name);
                        }
                        firstTime = false;
                    }

                    string key;
                    // A phrase without an ID attribute throws here.
                    key = testNode.Attributes["ID"].Value;                    

                    this.phraseIDs.Add(key);

                    if (testNode.Attributes["Cleaned"] != null && testNode.Attributes["Cleaned"].Value.ToLower() == "true")
                    {
                        // A repeated ID throws at this Add, before translator is touched.
                        this.dirtyFlag.Add(key, true);
                    }
                    else { this.dirtyFlag.Add(key, false); }



                    Dictionary<string, string> transaltionDic = new Dictionary<string, string>();


                    foreach (XmlNode language in testNode.ChildNodes)
                    {
                        if (language is XmlComment)
                            continue;

                        try
                        {
                            // If a language element repeats inside a phrase, its first text is
                            // kept and the failed Add is ignored.
                            transaltionDic.Add(language.Name, language.InnerText);
                        }
                        catch (Exception) { }

                    }

                    try
                    {
                        this.translator.Add(key, transaltionDic);
                    }
                    catch (Exception) { }

                }
            }
        }

        /// <summary>
        /// Equal timestamps count as out of date in both checks. For example, XML saved at 10:05
        /// and the .cs file at 10:00 means the class is rebuilt, and the XSDs are rebuilt unless
        /// the English XSD is newer than the XML.
        /// </summary>
        public void Process(string xmlFile, string languageLookupFile, string enXSDFile)
        {
            DateTime xmlLastWrite = File.GetLastWriteTime(xmlFile);
            DateTime lookupClassLastWrite = File.GetLastWriteTime(languageLookupFile);
            DateTime xsdLastWrite = File.GetLastWriteTime(enXSDFile);

            bool doXMLProcess = false;

            // Check if the xml is not older than the cs file
            if (xmlLastWrite.CompareTo(lookupClassLastWrite) >= 0)
            {
                doXMLProcess = true;
            }

            if (doXMLProcess)
            {
                LoadFromXml(xmlFile);
                this.StorePhraseIDsInPartialClass(languageLookupFile);
            }

            // Check if the xml file is newer than the affected languages... only then tranlsate
            if (xsdLastWrite.CompareTo(xmlLastWrite) <= 0)
            {
                this.TranslateXSDFileIntoLanguages(enXSDFile);
            }

        }

        private void TranslateXSDFileIntoLanguages(string enXSDFile)
        {
            foreach (string lang in this.languages)
            {                
                // "en" is the source XSD, so it gets no translated copy.
                if (lang == "en")
                {
                    continue;
                }
                else
                {
                    Console.WriteLine("Translating xsd to language " + lang);
                }

                // Writes beside the source, e.g. "fr" gives fr.xsd in the English XSD's folder.
                string outNames = Path.GetDirectoryName(enXSDFile) + "\\" + lang + ".xsd";

                // Reread for each language so every replacement starts from the English text.
                string enText = File.ReadAllText(enXSDFile);

                string languageStr = "";
                string englishStr = "";

                enText = enText.Replace("id=\"en\"", "id=\"" + lang + "\"");
                enText = enText.Replace("/en.xsd", "/" + lang + ".xsd");

                foreach (string key in this.phraseIDs)
                {
                    // Every phrase needs an element for every language in the list, including
                    // "en", or this lookup throws.
                    languageStr = this.translator[key][lang];

                    englishStr = this.translator[key]["en"];

                    // Only quoted whole values are swapped. A translation such as "Date
                    // d'échéance" becomes "Date_déchéance" once spaces turn to underscores and
                    // apostrophes are dropped.
                    if (enText.Contains("\"" + englishStr + "\""))
                    {
                        languageStr = languageStr.Replace(" ", "_");
                        languageStr = languageStr.Replace("'", "");
                        languageStr = languageStr.Replace("’", "");
                        languageStr = languageStr.Replace("º", "");
                        languageStr = languageStr.Replace("?", "");

                        enText = enText.Replace("\"" + englishStr + "\"", "\"" + languageStr + "\"");
                        // Also handles names whose spaces are encoded, so "Due_x0020_date" becomes
                        // "Date_déchéance". The translation has no spaces left, so its own _x0020_
                        // step changes nothing.
                        enText = enText.Replace("\"" + englishStr.Replace(" ", "_x0020_") + "\"", "\"" + languageStr.Replace(" ", "_x0020_") + "\"");

                    }                                        
                }

                // Saved as UTF-16.
                File.WriteAllText(outNames, enText, System.Text.Encoding.Unicode);
            }
        }

        private string PrepXMLComments(string xmlToClean)
        {
            // Flattens text for a one-line doc comment. CRLF pairs are dropped outright, so words
            // on either side join. Lone newlines become spaces. & is escaped first so the entities
            // added after it are not escaped twice.
            return xmlToClean
               .Replace("\r\n", "")
               .Replace("\n", " ")
               .Replace("&", "&amp;")
               .Replace("'", "&apos;")
               .Replace("\"", "&quot;")
               .Replace("<", "&lt;")
               .Replace(">", "&gt;")
               .Trim();
        }

        private void StorePhraseIDsInPartialClass(string partialClassFileName)
        {
            StringBuilder textToStore = new StringBuilder();
            // Opens the namespace and the partial class LanguageLookup that the constants are
            // written into.
            textToStore.AppendLine("using System;\r\nusing System.Collections.Generic;\r\nusing System.Text;\r\n\t\r\nnamespace ZenmeRex.Language \r\n{\r\n\t\t\t\t\r\n\tpublic partial class LanguageLookup \r\n\t{");

            foreach (string key in this.phraseIDs)
            {
                textToStore.AppendLine("");

                textToStore.AppendLine(string.Format("\t\t/// <summary> Has been cleaned {0}", this.dirtyFlag[key].ToString()));

                foreach (string language in this.languages)
                {
                    textToStore.AppendLine(string.Format("\t\t/// <para>{0} = {1}</para>", language, this.PrepXMLComments(this.translator[key][language])));
                }

                textToStore.AppendLine("\t\t/// </summary>");
                // Each constant's value equals its name, so every ID must be a valid C#
                // identifier.
                textToStore.AppendLine(string.Format("\t\tpublic const string {0} = \"{0}\";", key));

            }

            textToStore.AppendLine("");
            textToStore.AppendLine("\t\t// Languages");
            foreach (string language in this.languages)
            {
                // For example, "pt-BR" becomes PT_BR = "pt-BR".
                textToStore.AppendLine(string.Format("\t\tpublic const string {0} = \"{1}\";", language.ToUpper().Replace("-", "_"), language));

            }

            textToStore.AppendLine("\r\n\t}\r\n}");

            // Replaces the whole target file, in UTF-16.
            File.WriteAllText(partialClassFileName, textToStore.ToString(), System.Text.Encoding.Unicode);

        }

        static void Main(string[] args)
        {
            Program thisPr = new Program();


            string fileToProcess;
            string fileToStorePhraseIDs;
            string enxsdFile;
            // The expected order is the phrase XML, the .cs file to generate and the English XSD.
            if (args.Length == 3)
            {
                fileToProcess = args[0];
                fileToStorePhraseIDs = args[1];
                enxsdFile = args[2];
            }
            else
            {
                throw new ArgumentException("args");
            }

            Console.WriteLine("\r\n\tCreating c# lookup file using xml language file ");
            Console.WriteLine("\t" + fileToProcess);

            thisPr.Process(fileToProcess, fileToStorePhraseIDs, enxsdFile);
        }
    }
}
