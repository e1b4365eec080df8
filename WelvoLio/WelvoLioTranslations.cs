/*
 * Stores translation tables per culture and lets callers add entries, look them up and time-stamp
 * them. WelvoLioTranslations maps a culture key to a WelvoLioCultureBase table and starts with one
 * English table. WelvoLioTranlations_frFr is another such table that fills its entries in its
 * constructor. AddCulture registers a table. AddTranslation writes only into cultures already
 * registered, so a culture must be added before any translations for it. Each table carries a
 * LastModifiedTime that callers read and set through the culture key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Crestron.SimplSharp;

namespace WelvoLio
{
    /// <summary>
    /// A culture table whose entries are all set in its constructor, so a new instance is complete
    /// as soon as it exists.
    /// </summary>
    public class WelvoLioTranlations_frFr : WelvoLioCultureBase
    {
        /// <summary>
        /// Uses Add from WelvoLioCultureBase, with each key and each value passed through
        /// StringDecryptor.Decrypt, so building an instance makes one Decrypt call per argument in
        /// the order listed.
        /// </summary>
        public WelvoLioTranlations_frFr()
        {
            Add(StringDecryptor.Decrypt("mecf+omAKjCX4RD6kw=="), StringDecryptor.Decrypt("mecf+omAKjCX4RD6kw=="));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt("scEq3KeoChizyDXboQ=="), StringDecryptor.Decrypt("lNQs1LaoDBL1zDPHt+0JF7LKOQ=="));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt("mMsolaCoRQ601y/Q"));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt("mMsolaCoRQ601y/Q"));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt("lMoywKioFw=="));
            Add(StringDecryptor.Decrypt("jMEv+aWvABI="), StringDecryptor.Decrypt("mtE1"));
            Add(StringDecryptor.Decrypt("s80uxrC4FhuixS7braMC"), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt("ocEkwYGjEQys6z7Gp7gXG7HoPdehoQ=="), StringDecryptor.Decrypt("mMsolaCoRQ601y/Q5LgRF7nNL9SwqBAM9cUq1Kquptc="));
            Add(StringDecryptor.Decrypt("p8Ev0LA="), StringDecryptor.Decrypt("h2f13KqkERe0yDXGob9FErCEGMetuwAM"));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt("ucs72rG5"), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt("ncUu0bOsFxuGwSjBraMCDYHBJME="), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt("ncUuwqW/ADyg0Cjaqg=="), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt("mMUodm2/DBu5"));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt("mc0/0KquADyg0Cjaqg=="), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt("lMoywKioFw=="));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt("oNQ41LCoIiuc"), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt("kMoo0LY="), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt("l+AZ95GK"), StringDecryptor.Decrypt("nMo62ragBAq8yzLG5L4QDPXIPZWopAYbu8c5"));
            Add(StringDecryptor.Decrypt("lssy062qEAy00DXaqg=="), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt("p8Ev0LCJFxejwS72paMGG7noPdehoQ=="), StringDecryptor.Decrypt("lMoywKioFw=="));
            Add(StringDecryptor.Decrypt("p8Ev0LCJFxejwS7ltqIGG7DAENSmqAk="), StringDecryptor.Decrypt("lssy062/CBun"));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt("mc0/0KquAD29wT/eoakMEIHLONS9"), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt("hdYz0bGuETe7wjPhobUR"), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
            Add(StringDecryptor.Decrypt(""), StringDecryptor.Decrypt(""));
        }
    }

    /// <summary>
    /// The keys are culture names and the values are the per-culture tables, so lookups follow
    /// Dictionary rules for ContainsKey, the indexer and Add.
    /// </summary>
    public class WelvoLioTranslations : Dictionary<string, WelvoLioCultureBase>
    {
        /// <summary>
        /// Registers the English table at construction, so a new instance supports exactly that one
        /// culture until AddCulture is called.
        /// </summary>
        public WelvoLioTranslations()
        {
            //English is the default culture
            Add(StringDecryptor.Decrypt(""), new WelvoLioTranlationsEnUs());
        }

        /// <summary>
        /// Uses Dictionary.Add, so registering a culture key that is already present throws
        /// ArgumentException instead of replacing the table, and a null culture throws
        /// ArgumentNullException.
        /// </summary>
        public void AddCulture(string culture, WelvoLioCultureBase culturebase)
        {
            Add(culture, culturebase);
        }

        /// <summary>
        /// Unpacks the pair and forwards it to the string overload, so the same null checks and
        /// culture rules apply.
        /// </summary>
        public void AddTranslation(string culture, KeyValuePair<string, string> keypair)
        {
            AddTranslation(culture, keypair.Key, keypair.Value);
        }

        public void AddTranslation(string culture, string key, string translation)
        {
            // A null key or culture makes the call a silent no-op. The translation itself is not
            // checked here.
            if (key == null || culture == null)
                return;

            // If the key contains the string returned by Decrypt("iw==") anywhere, the key's first
            // character is removed, whatever position the match was at. For example, a matching
            // five-character key becomes its last four characters.
            if (key.Contains(StringDecryptor.Decrypt("iw==")))
                key = key.Substring(1);

            // An unknown culture is logged through ErrorLog.Notice and skipped, and the
            // translation is dropped rather than kept for later.
            if (!ContainsKey(culture))
            {
                ErrorLog.Notice(StringDecryptor.Decrypt("System Culture doesn't exist"));
                return;
            }

            // Checking first makes this an upsert. An existing key has its translation overwritten
            // and a new key is added, so a repeated key replaces the earlier value instead of
            // reaching Add twice.
            if (this[culture].ContainsKey(key))
                this[culture][key] = translation;
            else
                this[culture].Add(key, translation);
        }

        /// <summary>
        /// Returns the table's stored stamp for a registered culture. For a null or unregistered
        /// culture it returns the time of the call, not a fixed sentinel value.
        /// </summary>
        public DateTime GetLastModifiedTime(string culture)
        {
            if (culture == null)
                return DateTime.Now;
            if (ContainsKey(culture))
                return this[culture].LastModifiedTime;

            return DateTime.Now;
        }

        /// <summary>
        /// A null or unregistered culture is ignored without logging, unlike in AddTranslation, and
        /// only an existing table's stamp changes.
        /// </summary>
        public void UpdateLastModifiedTime(string culture, DateTime lastModifiedTime)
        {
            if (culture == null) return;
            if (ContainsKey(culture))
            {
                this[culture].LastModifiedTime = lastModifiedTime;
            }
        }

        /// <summary>
        /// A plain key lookup. A null culture goes straight to Dictionary.ContainsKey, which throws
        /// ArgumentNullException, whereas the other methods check for null first.
        /// </summary>
        public Boolean SupportsCulture(string culture)
        {
            return ContainsKey(culture);
        }
    }
}
