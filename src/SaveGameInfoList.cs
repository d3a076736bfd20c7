/*
 * Keeps the list of SaveGameInfo entries in memory, backed by one XML file at
 * DLC.URLManager.SavedGamesInfoPath whose root element is ArrayOfInfoSaves. List loads the file on
 * first read. Load replaces the list from disk, falling back to an empty list when the file is
 * missing or unreadable. Save overwrites the file with the current list.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
/// <summary>
/// обеспечивает быстрый доступ к сейвгеймам
/// </summary>
public static class SaveGameInfoList
{
    private static XmlSerializer serializerInstance;
    private static List<SaveGameInfo> list;
    private static string path { get { return DLC.URLManager.SavedGamesInfoPath; } }
    private const string XML_ROOT_ELEMENT = "ArrayOfInfoSaves";

    /// <summary>
    /// Built on first use and reused afterwards; the custom root name must match the file for
    /// Deserialize to succeed.
    /// </summary>
    private static XmlSerializer serializer
    {
        get
        {
            if (serializerInstance == null)
            {
                XmlRootAttribute rootAttribute = new XmlRootAttribute();
                rootAttribute.ElementName = XML_ROOT_ELEMENT;
                rootAttribute.IsNullable = true;
                serializerInstance = new XmlSerializer(typeof(List<SaveGameInfo>), rootAttribute);
            }
            return serializerInstance;
        }
    }

    /// <summary>
    /// If the deserialized object isn't a List&lt;SaveGameInfo&gt;, list stays null and the next
    /// read tries loading again.
    /// </summary>
    public static List<SaveGameInfo> List
    {
        get
        {
            if (list == null)
            {
                Load();
            }

            return list;
        }
    }

    /// <summary>
    /// загружает сейвы в память из сохраненного файла
    /// если файла не существует, то создает его
    /// </summary>
    public static void Load()
    {
        if (File.Exists(DLC.URLManager.SavedGamesInfoPath))
        {
            try
            {
                using (Stream stream = new FileStream(path, FileMode.Open))
                {
                    // DTDs are rejected and no resolver is set.
                    using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        list = serializer.Deserialize(reader) as List<SaveGameInfo>;
                    }
                    stream.Close();
                }
            }

            catch
            {
                // Any read or parse error leaves an empty list, so the next Save overwrites the
                // broken file.
                Debug.Log("XML была некорректна. Будет попытка восстановить файл!");
                list = new List<SaveGameInfo>();
            }
        }
        else
        {
            list = new List<SaveGameInfo>();
        }
    }

    /// <summary>
    /// сохраняет текущее состояние в файл
    /// </summary>
    public static void Save()
    {
        // FileMode.Create truncates an existing file. Save writes whatever list holds, so it
        // should follow a Load or a List read.
        using (Stream stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, list);
        }
    }
}
