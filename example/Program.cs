// Plays the part of a script that calls the library: writes a new map's info, or reads it and
// shows the preview the screen would take.
using System;
using System.IO;
using System.Xml.Serialization;
using RalraLia.Workshop.Assistent;
using UnityEngine;

var serializer = new XmlSerializer(typeof(WorkshopMapInfo));
if (args[0] == "new")
{
    using var file = File.Create(args[1]);
    serializer.Serialize(file, new WorkshopMapInfo(args[4], args[5], args[6], args[2], args[3]));
}
else if (args[0] == "show")
{
    WorkshopMapInfo info;
    using (var file = File.OpenRead(args[1]))
        info = (WorkshopMapInfo)serializer.Deserialize(file);
    info.FolderPath = Path.GetDirectoryName(Path.GetFullPath(args[1])) + Path.DirectorySeparatorChar;
    Screen.SetResolution(int.Parse(args[2]), int.Parse(args[3]), false);
    Console.WriteLine("GlobalName: " + info.GlobalName);
    Console.WriteLine("Version: " + info.Version);
    foreach (var name in info.MapName)
        Console.WriteLine(name.Lang + ": " + name.Word);
    var preview = info.GetPreviewByScreenSize;
    Console.WriteLine("Preview: " + preview.rect.width + "x" + preview.rect.height);
}
