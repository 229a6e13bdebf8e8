using System.Globalization;
using System.Threading;
using Xunit;
using ZenmeRex.Language;

namespace Foundation.Tests
{
    public class LanguageLookupTests
    {
        [Fact]
        public void Key_returns_the_shipped_english_phrase()
        {
            Assert.Equal("Thirty seconds", LanguageLookup.GetString(LanguageLookup.THIRTY_SECONDS));
            Assert.Equal("English", LanguageLookup.LanguageNames[LanguageLookup.EN]);
        }

        [Fact]
        public void Lookups_fall_back_to_english_or_null()
        {
            // Lower-case keys are upper-cased for the user language and found there.
            Assert.Equal("Second", LanguageLookup.GetString("second"));
            // An unknown key gives null rather than throwing.
            Assert.Null(LanguageLookup.GetString("NO_SUCH_PHRASE"));
            // An unknown language code gives null here instead of the English text.
            Assert.Null(LanguageLookup.GetTranslationStatic(LanguageLookup.SECOND, "xx"));
            Assert.Equal("Second", new LanguageLookup().GetTranslation("Second", LanguageLookup.EN, false));
        }

        [Fact]
        public void Failed_format_leaves_the_user_language_unchanged()
        {
            // UserLanguage is static and shared with the other tests, so the finally block always
            // puts English back.
            try
            {
                LanguageLookup.UserLanguage = LanguageLookup.DE;
                // Formatting an unknown phrase with an argument throws; the next assert checks
                // that the language set just before survives the failure.
                Assert.ThrowsAny<System.Exception>(() => LanguageLookup.GetString("NO_SUCH_PHRASE", 1));
                Assert.Equal(LanguageLookup.DE, LanguageLookup.UserLanguage);
            }
            finally
            {
                LanguageLookup.UserLanguage = LanguageLookup.EN;
            }
        }

        [Fact]
        public void Phrase_ids_are_cleaned_into_key_form()
        {
            // The slash is dropped and the letters are upper-cased.
            Assert.Equal("ONOFF", LanguageLookup.CleanPhraseID("On/Off"));
            // The text is trimmed, the parentheses are removed, the inner space becomes an
            // underscore, and the case is kept.
            Assert.Equal("Hot_Spot", LanguageLookup.MakeIntoTagS(" Hot (Spot) "));
        }
    }
}
