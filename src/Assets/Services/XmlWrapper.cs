using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using Assets.Services.Interface;
using UnityEngine;

/// <summary>
/// Base of the XML operators: each operator keeps its table in one XML file under the working
/// folder (Application.persistentDataPath/Xml), named after the operator (ItemXmlOperator keeps
/// Item.xml), with the element ApplicationName as the document root. The tables ship as plain XML
/// files in Application.dataPath/Resources/Xml; ExtractFromResouce and Extract bring them to the
/// working folder.
/// </summary>
public class XmlWrapper : IXmlOperator
{
    public const string ApplicationName = "GameData";
    /// <summary>
    /// Version of the application and its tables, major * 10000 + minor * 100 + patch (1.1.0).
    /// </summary>
    public const int ApplicationVersion = 10100;

    private static bool _extracted;

    private XmlDocument _document;

    private static string ResourceFolder
    {
        get { return Application.dataPath + "/Resources/Xml"; }
    }

    private static string WorkingFolder
    {
        get { return Application.persistentDataPath + "/Xml"; }
    }

    public string FilePath
    {
        get { return WorkingFolder + "/" + GetType().Name.Replace("XmlOperator", string.Empty) + ".xml"; }
    }

    #region Tables

    /// <summary>
    /// MD5 (hex) of the tables in the working folder, taken file after file in ordinal order of
    /// their names; the game server compares it with the digest of its current tables.
    /// </summary>
    public static string Fingerprint
    {
        get
        {
            string[] files = Directory.Exists(WorkingFolder) ? Directory.GetFiles(WorkingFolder, "*.xml") : new string[0];
            Array.Sort(files, StringComparer.Ordinal);
            using (MD5 md5 = MD5.Create())
            {
                foreach (string file in files)
                {
                    byte[] bytes = File.ReadAllBytes(file);
                    md5.TransformBlock(bytes, 0, bytes.Length, null, 0);
                }
                md5.TransformFinalBlock(new byte[0], 0, 0);
                return Convert.ToHexString(md5.Hash).ToLowerInvariant();
            }
        }
    }

    /// <summary>
    /// Brings the shipped tables that the working folder lacks into it.
    /// </summary>
    public static void ExtractFromResouce()
    {
        CopyTables(false);
    }

    /// <summary>
    /// Brings the shipped tables to the working folder: all of them when overwrite is set,
    /// otherwise only the missing ones and only once until ReInit. True when every table is in
    /// place.
    /// </summary>
    public static bool Extract(bool overwrite)
    {
        if (overwrite || !_extracted)
        {
            _extracted = CopyTables(overwrite);
        }
        return _extracted;
    }

    /// <summary>
    /// Keeps downloaded table data as it is given (it comes encoded for this device), in the
    /// working folder's Archive.dat.
    /// </summary>
    public static void Archive(string data)
    {
        Directory.CreateDirectory(WorkingFolder);
        File.WriteAllText(WorkingFolder + "/Archive.dat", data);
    }

    public void ReInit()
    {
        _extracted = false;
    }

    private static bool CopyTables(bool overwrite)
    {
        if (!Directory.Exists(ResourceFolder))
        {
            Debug.LogError("Xml tables not found:" + ResourceFolder);
            return false;
        }
        Directory.CreateDirectory(WorkingFolder);
        foreach (string source in Directory.GetFiles(ResourceFolder, "*.xml"))
        {
            string target = WorkingFolder + "/" + Path.GetFileName(source);
            if (overwrite || !File.Exists(target))
            {
                File.Copy(source, target, true);
            }
        }
        return true;
    }

    #endregion

    #region Document

    public bool Existed()
    {
        return File.Exists(FilePath);
    }

    /// <summary>
    /// Writes a file holding only the root element.
    /// </summary>
    public void Create()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        XmlDocument document = new XmlDocument();
        document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
        document.AppendChild(document.CreateElement(ApplicationName));
        document.Save(FilePath);
    }

    public void Init()
    {
        _document = new XmlDocument();
    }

    public void Load()
    {
        _document.Load(FilePath);
    }

    public void Save()
    {
        _document.Save(FilePath);
    }

    /// <summary>
    /// Removes every element that the path selects, with all it holds.
    /// </summary>
    public void Clear(string path)
    {
        foreach (XmlNode node in _document.SelectNodes(path).Cast<XmlNode>().ToList())
        {
            node.ParentNode.RemoveChild(node);
        }
    }

    /// <summary>
    /// Appends the element to the first element that the path selects.
    /// </summary>
    public void Insert(XmlElement element, string path)
    {
        _document.SelectSingleNode(path).AppendChild(element);
    }

    public XmlElement CreateElement(string name)
    {
        return _document.CreateElement(name);
    }

    public XmlNodeList GetElements(string path)
    {
        return _document.SelectNodes(path);
    }

    #endregion
}
