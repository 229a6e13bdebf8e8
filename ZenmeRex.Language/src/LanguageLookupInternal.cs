using ZenmeRex.Logger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace ZenmeRex.Language
{
    /// <summary>
    /// This is the class which actually reads the file and loads the 
    /// translation dictionary. If you need to, you can alter the file to your 
    /// local language.
    /// </summary>
    public class LanguageLookupInternal
    {
        public Dictionary<string, Dictionary<string, string>> translator 
            = new Dictionary<string, Dictionary<string, string>>();
        public List<string> phraseIDs = new List<string>();
        public List<string> languages = new List<string>();
        public Dictionary<string, string> languageNames 
            = new Dictionary<string, string>();

        /// <summary>
        /// Loads the phrases from the given XML file.
        /// </summary>
        /// <param name="xmlFileToLoad"></param>
        public LanguageLookupInternal(string xmlFileToLoad)
        {
            LoadFromXml(xmlFileToLoad);
        }

        /// <summary>
        /// call this method from constructors to load up the phrases from the XML file.
        /// If the file does not exist, the language file embedded in this assembly
        /// is used instead.
        /// </summary>
        private void LoadFromXml(string xmlFileToLoad)
        {
            XDocument xmlDoc;
            // File.Exists returns false for null or empty paths, so those fall back to the
            // embedded resource.
            if (File.Exists(xmlFileToLoad) && !string.IsNullOrEmpty(xmlFileToLoad))
            {
                xmlDoc = XDocument.Load(xmlFileToLoad);
            }
            else
            {
                Stream xmlUriStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ZenmeRex.Language.FC-LanguageLookup.xml");
                xmlDoc = XDocument.Load(xmlUriStream);
            }
            bool firstPass = true;
            IEnumerable<XElement> allTranslations = xmlDoc.Descendants("Translation").Elements();
            foreach (XElement translation in allTranslations)
            {
                // Only the first Translation child sets the language list, so its languages decide
                // which dictionaries exist for every later phrase.
                if (firstPass)
                {
                    foreach (XElement language in translation.Elements()) {
                        languages.Add(language.Name.ToString());
                        translator.Add(language.Name.ToString(), new Dictionary<string, string>());
                    }
                    firstPass = false;
                }

                // A phrase element without an ID attribute throws NullReferenceException here.
                string phraseID = translation.Attribute("ID").Value;
                // Repeated IDs are still added here, so this list can hold duplicates that the
                // dictionaries do not.
                phraseIDs.Add(phraseID);
                foreach (XElement language in translation.Elements())
                {
                    try
                    {
                        // A language missing from the first phrase, or a repeated phrase ID,
                        // throws here and is skipped, so the first text for each ID is the one
                        // kept.
                        translator[language.Name.ToString()].Add(phraseID, language.Value);
                    }
                    catch
                    { }
                }
            }

            // get labels of the lang pack
            foreach (string xmlLabel in languages)
            {
                // Every language must define a LANGUAGE_NAME_TAG phrase, or loading throws
                // KeyNotFoundException.
                string languageName = translator[xmlLabel]["LANGUAGE_NAME_TAG"]; 
                languageNames.Add(xmlLabel, languageName);
            }
        }
    }
}
