/*
 * Loads XML localization documents grouped by culture, flattens them into one lookup keyed by
 * culture, dotted namespace and key, and formats looked-up strings by filling `{name}` or
 * `{name:format}` placeholders. Documents are added through `AddLocalizationFiles` or
 * `AddLocalizationFile`, which take the culture from the file name. `ParseLocalizationFiles` must
 * run afterwards to walk the stored documents into `_localizationValues`, so `Get` sees nothing
 * from documents added after the last parse. A lookup tries the requested culture, then its parent
 * unless that parent is invariant, and returns an empty string when neither has the key. When no
 * culture is set, the thread's UI culture is used.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using System.IO;

namespace AppLibrary.Localization
{
    public abstract class CoreTextManager : ITextManager
    {
        /// <summary>
        /// Raw parsed documents per culture, filled by the Add methods and read only by
        /// `ParseLocalizationFiles`.
        /// </summary>
        protected readonly ConcurrentDictionary<CultureInfo, ConcurrentBag<XDocument>> _localizationFiles = new ConcurrentDictionary<CultureInfo, ConcurrentBag<XDocument>>();
        /// <summary>
        /// Flattened lookup from (culture, dotted namespace, key) to raw text. `Tuple` compares by
        /// value, so equal triples built separately find the same entry.
        /// </summary>
        protected readonly ConcurrentDictionary<Tuple<CultureInfo, string, string>, string> _localizationValues =
            new ConcurrentDictionary<Tuple<CultureInfo, string, string>, string>();
        /// <summary>
        /// Matches a brace pair with at least one non-brace character inside, such as "{count}" or
        /// "{date:d}". Empty braces and nested braces do not match.
        /// </summary>
        protected static readonly Regex _paramRegex = new Regex(@"\{([^\{\}]+)\}", RegexOptions.Compiled);
        /// <summary>
        /// Null means the calling thread's UI culture is used, as resolved in `CurrentCulture`.
        /// </summary>
        private CultureInfo _currentCulture = null;

        public string Get<T>(string key, params object[] values) where T : class
        {
            return Get<T>(this.CurrentCulture, key, values);
        }

        public string Get<T>(CultureInfo culture, string key, params object[] values) where T : class
        {
            // The lookup namespace is T's namespace. A type in `AppLibrary.Model` gives
            // "AppLibrary.Model", which must equal the dotted path built from nested namespace
            // elements in the XML.
            return Get(culture, typeof(T).Namespace, key, values);
        }

        public string Get(string nameSpace, string key, params object[] values)
        {
            return Get(this.CurrentCulture, nameSpace, key, values);
        }

        /// <summary>
        /// Looks up the raw text, then replaces each placeholder whose name is found in the first
        /// argument's parameter set.
        /// </summary>
        public string Get(CultureInfo culture, string nameSpace, string key, params object[] values)
        {
            string text = string.Empty;
            var keyTuple = Tuple.Create(culture, nameSpace, key);
            if (this._localizationValues.ContainsKey(keyTuple))
            {
                this._localizationValues.TryGetValue(keyTuple, out text);
            }
            else
            {
                // Falls back exactly one level. For "da-DK" the parent "da" is tried next. For a
                // neutral culture such as "da" the parent is invariant, so no second lookup
                // happens.
                if (culture.Parent != CultureInfo.InvariantCulture)
                {
                    keyTuple = Tuple.Create(culture.Parent, nameSpace, key);
                    if (this._localizationValues.ContainsKey(keyTuple))
                    {
                        this._localizationValues.TryGetValue(keyTuple, out text);
                    }
                }
            }
            // Empty or whitespace text is returned as is, with no placeholder work.
            if (!string.IsNullOrWhiteSpace(text))
            {
                // Only the first element of `values` is passed on to build the named parameter
                // set, so any further arguments are ignored.
                var values2 = ObjectHelper.ParamsToParameterSet(values.FirstOrDefault(), false);
                // Matches come from the text before any replacement, so substituted values are
                // never scanned for placeholders themselves.
                var reg = CoreTextManager._paramRegex.Matches(text);
                foreach (Match match in reg)
                {
                    // Strips the braces: "{amount:N2}" becomes "amount:N2".
                    var matchKey = match.Value.Substring(1, match.Value.Length - 2);
                    string matchValue = null;
                    // Splits at the first colon only. "amount:N2" gives key "amount" and format
                    // "N2"; "time:hh:mm" gives key "time" and format "hh:mm".
                    var equalsPos = matchKey.IndexOf(':');
                    if (equalsPos != -1)
                    {
                        matchValue = matchKey.Substring(equalsPos + 1);
                        matchKey = matchKey.Substring(0, equalsPos);
                    }
                    // A placeholder with no matching parameter stays in the text unchanged.
                    if (values2.Contains(matchKey))
                    {
                        // `Replace` swaps every occurrence of that placeholder text. Formatting
                        // uses the lookup culture, so "{amount:N2}" with 1234.5 under "da-DK"
                        // becomes "1.234,50".
                        text = text.Replace(match.Value, string.Format(culture, matchValue == null ? "{0}" : "{0:" + matchValue + "}", values2.GetObject(matchKey)));
                    }
                }
            }

            return text;
        }

        public CultureInfo CurrentCulture
        {
            // Once `_currentCulture` is unset or set back to null, every read returns the calling
            // thread's `CurrentUICulture`, so different threads can get different cultures.
            get =>
                this._currentCulture == null
                ? Thread.CurrentThread.CurrentUICulture
                : this._currentCulture;
            set => this._currentCulture = value;
        }

        /// <summary>
        /// Reads every `*.xml` file directly in `folder`, not in subfolders. A folder that does not
        /// exist is skipped without error.
        /// </summary>
        public void AddLocalizationFiles(DirectoryInfo folder)
        {
            if (folder.Exists)
            {
                FileInfo[] localizationFilesInFolder = folder.GetFiles("*.xml", SearchOption.TopDirectoryOnly);

                foreach (var localizationFile in localizationFilesInFolder)
                {
                    // The culture is the second-to-last dot segment: "Texts.da.xml" gives "da".
                    // "Texts.xml" has only two parts and falls back to "en". A segment that is not
                    // a culture name makes `CultureInfo` throw.
                    string[] localizationfileNameParts = localizationFile.Name.Split('.');
                    var culture = new CultureInfo("en");
                    if (localizationfileNameParts.Length > 2)
                    {
                        culture = new CultureInfo(localizationfileNameParts[localizationfileNameParts.Length - 2]);
                    }

                    if (!this._localizationFiles.TryGetValue(culture, out var fileList))
                    {
                        fileList = new ConcurrentBag<XDocument>();
                        this._localizationFiles.TryAdd(culture, fileList);
                    }
                    // The whole document is loaded into memory now, but its values only become
                    // available to `Get` after `ParseLocalizationFiles`.
                    fileList.Add(XDocument.Load(localizationFile.FullName));
                }
            }
        }

        /// <summary>
        /// Uses `name` like a file name with the same culture rule, e.g. "Texts.de.xml" gives "de"
        /// and "Texts.xml" gives "en".
        /// </summary>
        public void AddLocalizationFile(string name, Stream s)
        {
            string[] localizationfileNameParts = name.Split('.');
            var culture = new CultureInfo("en");
            if (localizationfileNameParts.Length > 2)
            {
                culture = new CultureInfo(localizationfileNameParts[localizationfileNameParts.Length - 2]);
            }

            if (!this._localizationFiles.TryGetValue(culture, out var fileList))
            {
                fileList = new ConcurrentBag<XDocument>();
                this._localizationFiles.TryAdd(culture, fileList);
            }

            string content;
            // Disposing the `StreamReader` also disposes `s`, so the caller's stream is closed
            // when this returns.
            using (StreamReader reader = new StreamReader(s))
            {
                content = reader.ReadToEnd();
            }
            fileList.Add(XDocument.Parse(content));
        }

        /// <summary>
        /// Walks every stored document of every culture. Because values are added with `TryAdd`,
        /// repeated parses never overwrite existing entries. When several documents of one culture
        /// share a key, which text wins depends on bag enumeration order.
        /// </summary>
        public void ParseLocalizationFiles()
        {
            foreach (var localizationFilesByCulture in this._localizationFiles)
            {
                foreach (var localizationFile in localizationFilesByCulture.Value)
                {
                    AddLocalizedValues(localizationFilesByCulture.Key, localizationFile.Root);
                }
            }
        }

        /// <summary>
        /// Recursive walk. String elements are read only inside a namespace element, so strings
        /// directly under the root are skipped. Nested elements join names with dots:
        /// `&lt;namespace name="App"&gt;&lt;namespace name="Model"&gt;` yields "App.Model".
        /// </summary>
        private void AddLocalizedValues(CultureInfo culture, XElement element, string currentNamespace = null)
        {
            if (!string.IsNullOrWhiteSpace(currentNamespace))
            {
                foreach (XElement stringElement in element.Elements(XName.Get("string")))
                {
                    // A string element without a `key` attribute throws `NullReferenceException`
                    // here.
                    var key = stringElement.Attribute(XName.Get("key")).Value;
                    var tupleKey = Tuple.Create(culture, currentNamespace, key);
                    // Keeps the first text stored for a triple; later duplicates are dropped.
                    this._localizationValues.TryAdd(tupleKey, stringElement.Value);
                }
            }

            foreach (XElement namespaceElement in element.Elements(XName.Get("namespace")))
            {
                var nsName = currentNamespace;
                // The dot goes only between segments, never before the first one.
                if (!string.IsNullOrWhiteSpace(currentNamespace))
                {
                    nsName += '.';
                }
                nsName += namespaceElement.Attribute(XName.Get("name")).Value;

                AddLocalizedValues(culture, namespaceElement, nsName);
            }
        }
    }
}
