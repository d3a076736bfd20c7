/*
 * Models one entry of a package directory listing as a tree. Each entry reads its name and type
 * and recursively builds its children from its contents array, keyed by child name.
 */
using SimpleJSON;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class PackagesListContent
{
    public string type;
    public string Name;


    /// <summary>
    /// Children keyed by Name, each holding its own nested dictionary, so the whole listing below
    /// this entry is kept.
    /// </summary>
    public SerializableDictionary<string, PackagesListContent> ContentStoreDictionary = new SerializableDictionary<string, PackagesListContent>();

    public PackagesListContent()
    {

    }

    public PackagesListContent(JSONNode node)
    {

        Name = (string)node["name"];
        type = (string)node["type"];
        ParseContentArray(node);

    }


    private void ParseContentArray(JSONNode node)
    {
        // Each child parses its own contents before it is added, so the tree is built depth-first;
        // a repeated child name throws in loadedContent.Add before AddSectionToDic is reached.
        JSONArray jsonArray = node["contents"].AsArray;
        Dictionary<string, PackagesListContent> loadedContent = new Dictionary<string, PackagesListContent>();
        foreach (JSONNode jModel in jsonArray)
        {
            PackagesListContent section = new PackagesListContent(jModel);
            loadedContent.Add(section.Name, section);
            AddSectionToDic(section);
        }
    }


    public void Update(PackagesListContent content)
    {

        this.Name = content.Name;
        this.type = content.type;

        // Takes the other entry's whole child dictionary, so children missing from the other entry
        // are no longer listed here.
        this.ContentStoreDictionary = content.ContentStoreDictionary;

    }

    /// <summary>
    /// A new name is added; an existing one is updated in place through Update.
    /// </summary>
    private void AddSectionToDic(PackagesListContent content)
    {
        string name = content.Name;


        if (!ContentStoreDictionary.ContainsKey(name))
        {
            ContentStoreDictionary.Add(name, content);
        }
        else
        {
            ContentStoreDictionary[name].Update(content);
        }
    }


}
