/*
 * Defines the XML-serialized catalogue of table signatures: a signatures root holds signature
 * entries, each naming a database and table and listing candidate patterns. A pattern stores its
 * header as text that Header() parses into integer arrays, and FindByNumberOfColumns picks the
 * first pattern whose parsed header has the requested entry count. Find looks a signature up by
 * name, database and table.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace RecoveryAlgorithms.Models
{
    [Serializable]
    [XmlRoot("signatures")]
    public class SQLiteTableSignatures
    {
        [XmlElement("signature")]
        public List<SQLiteSignature> Signatures { get; set; }

        /// <summary>
        /// Finds in a list the specified signature
        /// </summary>
        public SQLiteSignature Find(string name, string database, string table)
        {
            // Returns the first entry whose three attributes all match by case-sensitive ordinal
            // Equals, or null when none does; an entry with a null Name, Database or Table throws
            // NullReferenceException.
            foreach (var sqLiteSignature in Signatures)
            {
                if(sqLiteSignature.Name.Equals(name) && sqLiteSignature.Database.Equals(database) && sqLiteSignature.Table.Equals(table))
                {
                    return sqLiteSignature;
                }
            }
            return null;
        }
    }

    [Serializable]
    public class SQLiteSignature
    {
        [XmlAttribute("name")]
        public String Name { get; set; }
        [XmlAttribute("database")]
        public String Database { get; set; }
        [XmlAttribute("table")]
        public String Table { get; set; }
        [XmlElement("pattern")]
        public List<TablePattern> TablePatterns { get; set; }//La lista de posibles patrones

        /// <summary>
        /// Header() reparses HeaderPattern on each call, so every pattern before a match is parsed;
        /// the first pattern with cols entries wins, otherwise null.
        /// </summary>
        public TablePattern FindByNumberOfColumns(int cols)
        {
            foreach (var signatureTablePattern in TablePatterns)
            {
                if (signatureTablePattern.Header().Count == cols)
                {
                    return signatureTablePattern;
                }
            }
            return null;
        }

        /// <summary>
        /// Header
        /// 
        /// 2 --> sent messages from the phone
        /// 1 --> incoming messages to the phone
        /// 5 --> sms with errors
        /// </summary>
        [Serializable]
        public class TablePattern
        {
            [XmlElement("version")]
            public List<SupportedVersion> SupportedVersions { get; set; }//Lista de versiones aplicadas

            [XmlElement("header")]
            public String HeaderPattern { get; set; }
            [XmlElement("attributemapping")]
            public List<AttributesMapping> AttributesMappings { get; set; }

            /// <summary>
            /// Devuelve en forma de lista
            /// </summary>
            /// <returns></returns>
            public List<int[]> Header()
            {
                // Entries are separated by ';' and each is a bracketed comma list, e.g.
                // "[1,2];[3,4,5]" becomes {1,2} and {3,4,5}.
                string[] array = HeaderPattern.Split(';');
                List<int[]> list = new List<int[]>(array.Length);

                for(int i = 0; i < array.Length;i++)
                {
                    string el = array[i].Replace("[", "").Replace("]", "");
                    string[] a = el.Split(',');
                    int[]aa = new int[a.Length];
                    for (int j = 0; j < a.Length; j++)
                    {
                        // Convert.ToInt32 throws FormatException on a non-numeric part, including
                        // an empty one left by a trailing ';'.
                        aa[j] = Convert.ToInt32(a[j]);
                    }
                    list.Add(aa);
                }

                return list;
            }
        }

        [Serializable]
        public class SupportedVersion
        {
            [XmlAttribute("value")]
            public String Value {get;set;}
        }

        [Serializable]
        public class AttributesMapping {
            [XmlAttribute("name")]
            public String Name { get; set; }
            [XmlAttribute("column")]
            public int Column { get; set; }
        }
    }
}
