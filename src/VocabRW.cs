/*
 * Saves and loads the entries of one language file as an XML list, in a folder under Unity's
 * persistent data path. Both methods create the folder when it is missing, and callers pass the
 * file name with its ".xml" ending.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class VocabRW
{
    public static readonly string DIR = Application.persistentDataPath + "//languageData//";

    public static void WriteXML(List<VocabElement> vocabs, string filename)
    {
        Debug.Log($"Writing {vocabs.Count} VocabElements to {DIR}{filename}");

        if (!Directory.Exists(DIR))
        {
            Debug.Log($"Creating directory {DIR}");
            Directory.CreateDirectory(DIR);
        }

        XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<VocabElement>));
        // File.Create replaces an existing file, so each write stores exactly the list it is
        // given.
        var stream = File.Create($"{DIR}{filename}");
        xmlSerializer.Serialize(stream, vocabs);
        stream.Close();
        Debug.Log("Writing completed");
    }

    public static void ReadXML(out List<VocabElement> vocabs, string filename)
    {
        Debug.Log($"Reading file at {DIR}{filename}");

        if (!Directory.Exists(DIR))
        {
            Debug.Log($"Creating directory {DIR}");
            Directory.CreateDirectory(DIR);
        }
        // A missing file is not treated as an error: the caller gets an empty list and nothing is
        // read.
        if (!File.Exists($"{DIR}{filename}"))
        {
            Debug.Log($"Aborting read: file {DIR}{filename} does not exist");
            vocabs = new List<VocabElement>();
            return;
        }

        XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<VocabElement>));
        using StreamReader reader   = new StreamReader($"{DIR}{filename}");
        vocabs                      = (List<VocabElement>)xmlSerializer.Deserialize(reader);
        Debug.Log("Reading completed");
        reader.Close();
    }
}
