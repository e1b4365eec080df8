/*
 * Checks WelvoLioTranslations, a per-culture set of translation tables. Adding a key again
 * replaces its text, a key with the marker prefix is stored without its first character, and text
 * for a culture that was never added is dropped. Cultures added with AddCulture hold their own
 * keys, refuse duplicates and keep the modified time they are given.
 */
using System;
using WelvoLio;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// B3: the translations dictionary (English by default).
    /// </summary>
    public class TranslationTests
    {
        /// <summary>
        /// Culture that a new dictionary already supports, mapped to WelvoLioTranlationsEnUs.
        /// </summary>
        private static readonly string English = StringDecryptor.Decrypt("");

        [Fact]
        public void Translations_add_replace_strip_the_marker_and_skip_unknown_cultures()
        {
            var translations = new WelvoLioTranslations();
            Assert.True(translations.SupportsCulture(English));
            Assert.IsType<WelvoLioTranlationsEnUs>(translations[English]);

            translations.AddTranslation(English, "FwKey", "first");
            Assert.Equal("first", translations[English]["FwKey"]);

            translations.AddTranslation(English, "FwKey", "second");
            Assert.Equal("second", translations[English]["FwKey"]);

            // The stored key is the input minus its first character: the prefixed key is absent,
            // and the one-character-shorter form holds the text.
            var marked = StringDecryptor.Decrypt("iw==") + "FwMarked";
            translations.AddTranslation(English, marked, "marked");
            Assert.False(translations[English].ContainsKey(marked));
            Assert.Equal("marked", translations[English][marked.Substring(1)]);

            // No table exists for this culture, so the text is silently lost and the dictionary
            // still holds only its default culture.
            translations.AddTranslation("xx-XX", "FwKey", "lost");
            Assert.False(translations.SupportsCulture("xx-XX"));
            Assert.Single(translations);
        }

        [Fact]
        public void Added_culture_takes_translations_and_keeps_its_modified_time()
        {
            var translations = new WelvoLioTranslations();
            translations.AddCulture("es-ES", new WelvoLioTranlations_esES());
            Assert.True(translations.SupportsCulture("es-ES"));
            // A second AddCulture for the same culture throws instead of replacing the table.
            Assert.Throws<ArgumentException>(() => translations.AddCulture("es-ES", new WelvoLioTranlations_esES()));

            translations.AddTranslation("es-ES", "FwKey", "clave");
            Assert.Equal("clave", translations["es-ES"]["FwKey"]);
            Assert.False(translations[English].ContainsKey("FwKey"));

            var modified = new DateTime(2024, 3, 20, 9, 0, 0);
            translations.UpdateLastModifiedTime("es-ES", modified);
            Assert.Equal(modified, translations.GetLastModifiedTime("es-ES"));
            // A culture whose time was never updated reports default(DateTime).
            Assert.Equal(default(DateTime), translations.GetLastModifiedTime(English));

            var before = DateTime.Now;
            translations.UpdateLastModifiedTime("xx-XX", modified);
            // For a culture that was never added, and for null, the lookup gives the current time,
            // not the value passed in.
            Assert.InRange(translations.GetLastModifiedTime("xx-XX"), before, DateTime.Now);
            Assert.InRange(translations.GetLastModifiedTime(null), before, DateTime.Now);
        }
    }
}
