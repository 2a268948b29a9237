/*
 * Keeps the program's settings in one XML document that is loaded on first use and then held in a
 * static field for the life of the process. The Root property loads the file beside the assembly
 * the first time any setting is read or written, or starts an empty settings element when there is
 * no file. Get and Set then find or create a direct child element by name, and the typed
 * properties convert its text. Changes stay in memory until Save writes the whole document back
 * over the file.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Xml;

namespace Pledge
{
    /// <summary>
    /// The program's settings, kept in the plain XML file PledgeForm.xml beside the program. The
    /// file is read on first use and written by Save.
    /// </summary>
    public class ConfigFile
    {
        /// <summary>
        /// Null until Root first runs; the other members reach the document through Root, so it is
        /// loaded before it is used.
        /// </summary>
        private static XmlDocument _doc;

        private static string FilePath
        {
            get
            {
                string dir = Path.GetDirectoryName(typeof(ConfigFile).Assembly.Location);
                return Path.Combine(dir, "PledgeForm.xml");
            }
        }

        private static XmlElement Root
        {
            get
            {
                if (_doc == null)
                {
                    _doc = new XmlDocument();
                    if (File.Exists(FilePath))
                        _doc.Load(FilePath);
                    else
                        _doc.AppendChild(_doc.CreateElement("settings"));
                }
                return _doc.DocumentElement;
            }
        }

        private static string Get(string name)
        {
            // The indexer returns the first child element with this name, so a later duplicate is
            // ignored. An absent element gives null, which Year turns into the current year.
            XmlElement element = Root[name];
            return element == null ? null : element.InnerText;
        }

        private static void Set(string name, string value)
        {
            XmlElement element = Root[name];
            if (element == null)
                element = (XmlElement)Root.AppendChild(_doc.CreateElement(name));
            element.InnerText = value;
        }

        public static string DBConnect
        {
            get { return Get("DBConnect"); }
            set { Set("DBConnect", value); }
        }

        /// <summary>The year donations are recorded for; the current year when unset.</summary>
        public static string Year
        {
            get { return Get("Year") ?? DateTime.Now.Year.ToString(); }
            set { Set("Year", value); }
        }

        public static bool PlaySound
        {
            // Only the exact text true counts; an absent element, empty text or True all give
            // false.
            get { return Get("PlaySound") == "true"; }
            set { Set("PlaySound", value ? "true" : "false"); }
        }

        /// <summary>Years added by hand that have no envelopes yet.</summary>
        public static IEnumerable<int> ExtraYears
        {
            get
            {
                List<int> years = new List<int>();
                foreach (XmlElement element in Root.SelectNodes("ExtraYear"))
                    years.Add(int.Parse(element.InnerText));
                return years;
            }
        }

        public static void AddExtraYear(int year)
        {
            // Root is evaluated before the argument, so _doc is loaded before CreateElement uses
            // it. Each call appends a new element, even for a year already listed.
            Root.AppendChild(_doc.CreateElement("ExtraYear")).InnerText = year.ToString();
        }

        /// <summary>Flags by name, each &lt;Flag name="..."&gt; element; null when absent.</summary>
        public static NameValueCollection NamedFlags
        {
            get
            {
                NameValueCollection flags = new NameValueCollection();
                // Setting the collection by name replaces the earlier value, so for a repeated
                // name the last element wins.
                foreach (XmlElement element in Root.SelectNodes("Flag"))
                    flags[element.GetAttribute("name")] = element.InnerText;
                return flags;
            }
        }

        public static void Save()
        {
            Root.OwnerDocument.Save(FilePath);
        }
    }
}
