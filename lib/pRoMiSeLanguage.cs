using System.Collections.Generic;
using System.Xml;

namespace pRoMiSeLanguage
{
    public class Language_Data
    {
        public string Lang;
    }

    public class pRoMiSeLanguage
    {
        // The texts of a form's section in the language, in file order; itemId -1: every item, else the item at that place
        public static List<Language_Data> ListLangInfo(int formId, int sectionId, int itemId, int langId, string path)
        {
            XmlDocument document = new XmlDocument();
            // The file is read again on every call.
            document.Load(path);
            List<Language_Data> list = new List<Language_Data>();
            // XPath positions start at 1, so itemId 1 is the section's first item.
            foreach (XmlElement item in document.SelectNodes("/Language/Form[@ID=" + formId + "]/Section[@ID=" + sectionId + "]/Item" + (itemId == -1 ? "" : "[" + itemId + "]")))
            {
                Language_Data data = new Language_Data();
                data.Lang = item.GetAttribute("Lang" + langId);
                // An item without this language's attribute still adds an entry, keeping positions
                // aligned.
                list.Add(data);
            }
            return list;
        }
    }
}
