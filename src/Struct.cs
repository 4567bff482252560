/*
 * Holds a map's workshop metadata, which XmlSerializer reads and writes, and loads its preview
 * images as Unity sprites on demand. Fields marked XmlIgnore are runtime state: the caller sets
 * FolderPath after loading, and each sprite is cached with a flag after its first read. The
 * preview getters resolve the file name against FolderPath through GetPreviewPath.
 * GetPreviewByScreenSize picks one of them by the screen's aspect ratio.
 */
using System;
using Xml = System.Xml.Serialization;
using System.IO;
using UnityEngine;

namespace RalraLia.Workshop.Assistent
{
    [Serializable]
    public class WorkshopMapInfo
    {
        /// <summary>
        /// Prepended to each preview file name by plain string concatenation, so it must end with a
        /// directory separator, for example "maps/a/" with "p.png" giving "maps/a/p.png".
        /// </summary>
        [Xml.XmlIgnore]
        public string FolderPath = null;
        /// <summary>
        /// File names relative to FolderPath; only these names are serialized, never the sprites.
        /// </summary>
        public string PreviewFile2x1;
        public string PreviewFile1x2;
        public string PreviewFile1x1;

        /// <summary>
        /// Each sprite is paired with a has-flag so the file is read and decoded only on the first
        /// get.
        /// </summary>
        [Xml.XmlIgnore]
        public Sprite Preview2x1 = null;
        [Xml.XmlIgnore]
        public bool hasPreview2x1 = false;
        [Xml.XmlIgnore]
        public Sprite Preview1x1 = null;
        [Xml.XmlIgnore]
        public bool hasPreview1x1 = false;
        [Xml.XmlIgnore]
        private Sprite Preview1x2 = null;
        [Xml.XmlIgnore]
        private bool hasPreview1x2 = false;
        public string GlobalName;
        /// <summary>
        /// One entry per SteamLangs element, in the same order, when built by the five-argument
        /// constructor.
        /// </summary>
        public WorkshopLocalization[] MapName;

        public static string[] SteamLangs = new string[] { "english", "default", "arabic", "bulgarian", "czech", "danish", "dutch", "finnish", "french", "german", "greek", "hungarian", "italian", "japanese", "koreana", "norwegian", "polish", "portuguese", "brazilian", "romanian", "russian", "schinese", "spanish", "swedish", "tchinese", "thai", "turkish", "ukrainian" };

        public const int GlobalVersion = 1;
        public int Version;
        /// <summary>
        /// XmlSerializer needs a parameterless constructor; it leaves Version at 0.
        /// </summary>
        public WorkshopMapInfo() { }
        public WorkshopMapInfo(string PreviewFile2x1, string PreviewFile1x2, string PreviewFile1x1, string MapName, string GlobalName)
        {
            Version = GlobalVersion;
            this.PreviewFile1x1 = PreviewFile1x1;
            this.PreviewFile1x2 = PreviewFile1x2;
            this.PreviewFile2x1 = PreviewFile2x1;
            this.GlobalName = GlobalName;
            // Every language starts with the same name, so translations replace individual entries
            // later.
            this.MapName = new WorkshopLocalization[SteamLangs.Length];
            for (var i = 0; i < SteamLangs.Length; i++)
            {
                this.MapName[i] = new WorkshopLocalization(SteamLangs[i], MapName);
            }
        }

        private string GetPreviewPath(string fileName)
        {
            // An empty or null FolderPath falls back to the current directory as the base.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(FolderPath) ? "." + Path.DirectorySeparatorChar : FolderPath);
            string fullPath = Path.GetFullPath(FolderPath + fileName);
            // Rejects names that climb out of the folder, e.g. FolderPath "maps/a/" with
            // "../b.png" resolves to ".../maps/b.png" and throws.
            if (!fullPath.StartsWith(basePath, StringComparison.Ordinal))
            {
                throw new UnauthorizedAccessException("Preview file is outside the map folder: " + fileName);
            }
            return fullPath;
        }

        public Sprite GetPreview2x1
        {
            get
            {
                if (!hasPreview2x1)
                {
                    byte[] bytes = File.ReadAllBytes(GetPreviewPath(PreviewFile2x1));
                    // The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded
                    // image's dimensions.
                    Texture2D texture = new Texture2D(1, 1);
                    texture.LoadImage(bytes);
                    texture.Apply();
                    // Compress(false) uses the faster, lower-quality compression mode.
                    texture.Compress(false);
                    // The pivot at the centre is (0.5, 0.5) in normalized sprite coordinates.
                    Preview2x1 = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one / 2f);
                    hasPreview2x1 = true;
                }
                return Preview2x1;
            }
        }
        public Sprite GetPreview1x1
        {
            get
            {
                if (!hasPreview1x1)
                {
                    byte[] bytes = File.ReadAllBytes(GetPreviewPath(PreviewFile1x1));
                    Texture2D texture = new Texture2D(1, 1);
                    texture.LoadImage(bytes);
                    texture.Apply();
                    texture.Compress(false);
                    Preview1x1 = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one / 2f);
                    hasPreview1x1 = true;
                }
                return Preview1x1;
            }
        }

        public Sprite GetPreview1x2
        {
            get
            {
                if (!hasPreview1x2)
                {
                    byte[] bytes = File.ReadAllBytes(GetPreviewPath(PreviewFile1x2));
                    Texture2D texture = new Texture2D(1, 1);
                    texture.LoadImage(bytes);
                    texture.Apply();
                    texture.Compress(false);
                    Preview1x2 = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one / 2f);
                    hasPreview1x2 = true;
                }
                return Preview1x2;
            }
        }

        public Sprite GetPreviewByScreenSize
        {
            get
            {
                // Equal width and height, such as 1080x1080, gives the 1x1 image. Landscape, such
                // as 1920x1080, gives 2x1, and portrait gives 1x2.
                if (Screen.width == Screen.height)
                {
                    return GetPreview1x1;
                }
                else if (Screen.width > Screen.height)
                {
                    return GetPreview2x1;
                }
                else
                {
                    return GetPreview1x2;
                }
            }
        }
    }
    /// <summary>
    /// Pairs a language key from SteamLangs with the map name text for that language.
    /// </summary>
    [Serializable]
    public class WorkshopLocalization
    {
        public WorkshopLocalization() { }
        public WorkshopLocalization(string Lang, string Word)
        {
            this.Lang = Lang;
            this.Word = Word;
        }


        public string Lang;
        public string Word;
    }
}
