/*
 * Loads the game's static data from three Resources text assets into one shared Reader. The
 * constructor fills the song list from an XML file, then comma-split sequence rows from a text
 * file, then quest text from a second XML file. Each loader catches its own exceptions, so a
 * broken or missing asset leaves only its own list empty or partly filled.
 */
using System.Collections.Generic;

using System.Xml;
using System;
using System.IO;
using UnityEngine;

public class Reader
{
    public List<string[]> allSongsSequences;
    public List<Song> SongsDataList;
    public List<string> AllQuests;
    string sequenceFile = "AllSequence";
    string allSongsFile = "SongList";
    string questFile = "AllQuestXml"; 
    /// <summary>
    /// The constructor is private, so the only Reader is the one exposed through Instance.
    /// </summary>
    private Reader()
    {
        SongsDataList = new List<Song>();
        allSongsSequences = new List<string[]>();
        AllQuests = new List<string>();
        ReadAllSongs();
        ReadAllSequencesOfSongs();
        ReadAllQuests();
    }
    /// <summary>
    /// Built by the static field initializer, so all three files have been read before Instance
    /// first returns it.
    /// </summary>
    private static readonly Reader instance = new Reader();

    public static Reader Instance
    {
        get
        {
            return instance;
        }
    }

    void ReadAllSongs()
    {
        try
        {
            SongsDataList.Clear();

            XmlDocument xmldoc = new XmlDocument();
            // With a null resolver, external DTDs and entities are not fetched while parsing.
            xmldoc.XmlResolver = null;
            // If the asset is missing, textAsset is null, and the .text access throws; the catch
            // then leaves the list empty.
            TextAsset textAsset = (TextAsset)Resources.Load(allSongsFile, typeof (TextAsset));
            xmldoc.LoadXml(textAsset.text);
            foreach (XmlElement node in xmldoc.SelectNodes("Levels/Level"))
            {
                Song s = new Song();
                s.name = node.SelectSingleNode("name").InnerText;
                // int.Parse throws on a non-integer value, which ends the loop; songs read before
                // that node are kept.
                s.reqDiamond = int.Parse(node.SelectSingleNode("reqDiamond").InnerText);
                SongsDataList.Add(s);
            }
        }
        catch (Exception exce)
        {
            Console.WriteLine("{0}\n", exce.Message);
        }
    }
    void ReadAllQuests()
    {
        try{
            AllQuests.Clear();
            
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            TextAsset textAsset = (TextAsset)Resources.Load(questFile, typeof (TextAsset));
            xmldoc.LoadXml(textAsset.text);
            // Only each Quest's details text is kept, in file order.
            foreach (XmlElement node in xmldoc.SelectNodes("Quests/Quest"))
            {
                string details = node.SelectSingleNode("details").InnerText;
                AllQuests.Add(details);
            }
        }
        catch (Exception exce)
        {
            Console.WriteLine("{0}\n", exce.Message);
        }
    }

    void ReadAllSequencesOfSongs()
    {
        try
        {
            allSongsSequences.Clear();
            var srcFile = Resources.Load(sequenceFile) as TextAsset;
            StringReader reader = new StringReader(srcFile.text);
            string text = reader.ReadLine();

            using (reader)
            {
                while (text != null)
                {
                    // Each line becomes one entry. "a,b,,c" gives four strings, one of them empty,
                    // and a blank line gives a single empty string.
                    string[] values = text.Split(',');
                    if (values.Length >= 0)
                    {
                        allSongsSequences.Add(values);
                    }
                    text = reader.ReadLine();
                }
                reader.Close();
            }
        }
        catch (Exception exce)
        {
            Console.WriteLine("{0}\n", exce.Message);
        }
    }
}
