/*
 * Checks how WorkshopMapInfo builds a new map, round-trips through XmlSerializer and loads preview
 * sprites from its FolderPath. MapInFolder gives each test its own temporary folder holding the
 * three preview images. Previews are read lazily on first get. A loaded preview is cached, while a
 * failed read caches nothing. The screen-size getter picks one of the three previews from the
 * shape of the static Screen.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using RalraLia.Workshop.Assistent;
using UnityEngine;
using Xunit;

// One class, so the test that sets the static Screen runs in no parallel with another.
public class WorkshopMapInfoTests
{
    // Grayscale PNGs of 2x1, 1x2 and 1x1 pixels.
    static readonly byte[] Wide = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAABCAAAAADRSSBWAAAAC0lEQVR42mNgYAAAAAMAASsJTYQAAAAASUVORK5CYII=");
    static readonly byte[] Tall = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAACCAAAAAC86un7AAAADElEQVR42mNgYGAAAAAEAAHI6uv5AAAAAElFTkSuQmCC");
    static readonly byte[] Square = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR42mNgAAAAAgAB5Sfe/AAAAABJRU5ErkJggg==");

    /// <summary>
    /// A fresh temp subdirectory per call keeps file deletions in one test from reaching another.
    /// FolderPath ends with a separator because the tests append file names to it directly.
    /// </summary>
    static WorkshopMapInfo MapInFolder()
    {
        var folder = Directory.CreateTempSubdirectory().FullName + Path.DirectorySeparatorChar;
        File.WriteAllBytes(folder + "wide.png", Wide);
        File.WriteAllBytes(folder + "tall.png", Tall);
        File.WriteAllBytes(folder + "square.png", Square);
        return new WorkshopMapInfo("wide.png", "tall.png", "square.png", "Map", "map") { FolderPath = folder };
    }

    /// <summary>
    /// A tuple lets one assertion check both sides. Each sprite's rect should match the pixel size
    /// of its image.
    /// </summary>
    static (float, float) Size(Sprite sprite) => (sprite.rect.width, sprite.rect.height);

    [Fact]
    public void ConstructorDescribesNewMap()
    {
        var info = new WorkshopMapInfo("a.png", "b.png", "c.png", "My Map", "my_map");
        Assert.Equal(("a.png", "b.png", "c.png", "my_map"), (info.PreviewFile2x1, info.PreviewFile1x2, info.PreviewFile1x1, info.GlobalName));
        Assert.Equal(WorkshopMapInfo.GlobalVersion, info.Version);
        // MapName holds one entry per language in SteamLangs, in that order, and each entry gets
        // the same display name.
        Assert.Equal(WorkshopMapInfo.SteamLangs, info.MapName.Select(name => name.Lang));
        Assert.All(info.MapName, name => Assert.Equal("My Map", name.Word));
    }

    [Fact]
    public void XmlLeavesIgnoredMembersOutAndKeepsItsVersion()
    {
        var info = new WorkshopMapInfo("wide.png", "tall.png", "square.png", "Map", "map") { FolderPath = "maps/", Version = 7 };
        var serializer = new XmlSerializer(typeof(WorkshopMapInfo));
        var xml = new StringWriter();
        serializer.Serialize(xml, info);
        // The pattern matches any opening tag for FolderPath, hasPreview or a Preview name like
        // Preview2x1, so none of them may be written.
        Assert.DoesNotMatch("<(FolderPath|Preview.x.|hasPreview)", xml.ToString());

        var read = (WorkshopMapInfo)serializer.Deserialize(new StringReader(xml.ToString()));
        // FolderPath reads back as null because it was never serialized, so a reader must set it
        // after deserializing.
        Assert.Equal((7, "map", "wide.png", null), (read.Version, read.GlobalName, read.PreviewFile2x1, read.FolderPath));
        Assert.Equal(info.MapName.Select(name => name.Lang + name.Word), read.MapName.Select(name => name.Lang + name.Word));
    }

    [Fact]
    public void PreviewsLoadAsSpritesOfTheirImages()
    {
        var info = MapInFolder();
        Assert.Equal((2f, 1f), Size(info.GetPreview2x1));
        Assert.Equal((1f, 2f), Size(info.GetPreview1x2));
        Assert.Equal((1f, 1f), Size(info.GetPreview1x1));
    }

    [Fact]
    public void PreviewIsKeptOnceLoadedAndAFailedReadIsTriedAgain()
    {
        var info = MapInFolder();
        var sprite = info.GetPreview1x1;
        // The file is gone, yet the same instance returns, so the second get is served from the
        // cache without touching disk.
        File.Delete(info.FolderPath + "square.png");
        Assert.Same(sprite, info.GetPreview1x1);

        File.Delete(info.FolderPath + "tall.png");
        // A read that throws caches nothing, so restoring the file lets the next get succeed.
        Assert.Throws<FileNotFoundException>(() => info.GetPreview1x2);
        File.WriteAllBytes(info.FolderPath + "tall.png", Tall);
        Assert.Equal((1f, 2f), Size(info.GetPreview1x2));
    }

    [Fact]
    public void PreviewOutsideTheFolderThrows()
    {
        var info = MapInFolder();
        info.PreviewFile2x1 = "../wide.png";
        // A relative path that climbs out of FolderPath is refused rather than read.
        Assert.Throws<UnauthorizedAccessException>(() => info.GetPreview2x1);
    }

    [Fact]
    public void PreviewByScreenSizeFollowsTheScreenShape()
    {
        var info = MapInFolder();
        Screen.SetResolution(1920, 1080, true);
        // 1920x1080 is wider than tall and gets the 2x1 preview. 1080x1920 gets 1x2, and the equal
        // sides of 500x500 get 1x1.
        Assert.Equal((2f, 1f), Size(info.GetPreviewByScreenSize));
        Screen.SetResolution(1080, 1920, true);
        Assert.Equal((1f, 2f), Size(info.GetPreviewByScreenSize));
        Screen.SetResolution(500, 500, true);
        Assert.Equal((1f, 1f), Size(info.GetPreviewByScreenSize));
    }
}
