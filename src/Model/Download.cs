/*
 * Models a downloadable event file that is both a stored row and a bindable UI object.
 * File_PropertyChanged takes change events from an IDownloadFile sender. It maps that file's
 * status onto IsDownloading and raises the notifications that bound views need. IsDownloaded is
 * never stored. Every read of it checks whether the file at Path exists, through the
 * IDeviceServices dependency service. For that reason, IsDownloaded has to be re-announced by hand
 * when a download completes.
 */
using Norvezo.Services;
using Iridium.DB.Column;
using Plugin.DownloadManager.Abstractions;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Norvezo.Model
{
    public class Download : BaseModel
    {
        private bool _isDownloading = false;
        private bool _isDownloaded = false;

        [PrimaryKey]
        public int Id { get; set; }
        public int EventId { get; set; }
        public string Path { get; set; }
        public string FileType { get; set; }
        public string Url { get; set; }
        public DateTime Created { get; set; }
        public bool? AvailableAll { get; set; }

        [Ignore]
        public string DateFormatted
        {
            get
            {
                // Formats with the app-wide App.FORMAT_DATE pattern in the current culture.
                return Created.ToString(App.FORMAT_DATE);
            }
        }

        public override string ToString()
        {
            return Path;
        }

        [Ignore]
        public bool IsDownloading
        {
            get
            {
                return _isDownloading;
            }
            set
            {
                // SetProperty returns true only on a real change, and only then is IsNotDownloaded
                // announced, because it derives from IsDownloading.
                if (SetProperty(ref _isDownloading, value))
                    OnPropertyChanged(nameof(IsNotDownloaded));
            }
        }

        [Ignore]
        public bool IsDownloaded
        {
            get
            {
                // Resolved and queried on every read, so each binding refresh touches the file
                // system.
                var deviceServices = DependencyService.Get<IDeviceServices>();
                return deviceServices.FileExists(Path);
            }
        }

        [Ignore]
        public bool IsNotDownloaded { get { return (!this.IsDownloaded && !this.IsDownloading); } }

        [Ignore]
        public string ExtensionIcon
        {
            get
            {
                if (!string.IsNullOrEmpty(Path))
                {
                    // GetExtension keeps the leading dot and the comparisons are case-sensitive,
                    // so a Path ending in .PDF yields .PDF and falls through to the generic
                    // ic_file icon.
                    var extension = System.IO.Path.GetExtension(Path);

                    if (extension == ".pdf")
                        return "ic_file_pdf";

                    if (extension == ".txt")
                        return "ic_file_txt";

                    if (extension == ".ppt")
                        return "ic_file_ppt";

                    if (extension == ".xml")
                        return "ic_file_xml";
                }

                return "ic_file";
            }
        }

        internal void File_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cast throws if the sender is not an IDownloadFile.
            var file = (IDownloadFile)sender;

            switch (file.Status)
            {
                case DownloadFileStatus.INITIALIZED:
                case DownloadFileStatus.PAUSED:
                case DownloadFileStatus.PENDING:
                case DownloadFileStatus.RUNNING:
                    IsDownloading = true;
                    break;

                case DownloadFileStatus.COMPLETED:
                case DownloadFileStatus.CANCELED:
                case DownloadFileStatus.FAILED:
                    IsDownloading = false;
                    break;

                // Any other status value throws rather than leaving IsDownloading unchanged.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Only completion can make the file appear at Path, so both file-dependent properties
            // are refreshed here. Cancel and failure change only IsDownloading, whose setter
            // already refreshes IsNotDownloaded.
            if (file.Status == DownloadFileStatus.COMPLETED)
            {
                OnPropertyChanged(nameof(IsDownloaded));
                OnPropertyChanged(nameof(IsNotDownloaded));
            }
        }
    }
}
