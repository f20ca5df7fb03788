/*
 * Holds the choices for an initial setup: the product features and three download flags, set
 * through the constructor. The list of additional files and the target page are left null by
 * construction and must be assigned afterward.
 */
using Microsoft.Maui.Controls;

namespace LorraRo
{
    public class InitialSetUpInstructions
    {
        private Shell targetshell;
        private Page targetpage;
        private bool downloadicons;
        private bool downloadflags;
        private bool downloadeditor;
        private string[] features;
        private string[] AdditionalDownloads;
        public bool DownloadIcons { get => downloadicons; set => downloadicons = value; }
        public bool DownloadFlags { get => downloadflags; set => downloadflags = value; }
        public bool DownloadTextEditor { get => downloadeditor; set => downloadeditor = value; }
        public string[] AdditionalFilesToDownload { get => AdditionalDownloads; set => AdditionalDownloads = value; }
        /// <summary>
        /// Read-only from outside, so the features can change only through the constructor, which
        /// stores the array reference it is given.
        /// </summary>
        public string[] ProductFeatures
        {
            get => features;
        }
        /// <summary>
        /// Every flag is copied through its property setter.
        /// </summary>
        public InitialSetUpInstructions(string[] ProductFeatures, bool DownloadIconFiles, bool DownloadFlagsFiles, bool DownloadTextEditorFiles)
        {
            DownloadIcons = DownloadIconFiles;
            features = ProductFeatures;
            DownloadFlags = DownloadFlagsFiles;
            DownloadTextEditor = DownloadTextEditorFiles;
        }
        public Page TargetPage { get => targetpage; set => targetpage = value; }
    }
}
