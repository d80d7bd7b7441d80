/*
 * Lists an event's downloadable files and lets the user fetch or open them. DownloadDAO loads the
 * list in the background and hands it back through OnDataRetrieved, which keeps only entries that
 * have a path. Selecting an item, or running a command, opens a downloaded file through the device
 * service or starts a download through the download manager plugin, sending the session token as a
 * header. Progress is reported back to both the Download and this view model through
 * PropertyChanged on the plugin's file object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Norvezo.DAO;
using Norvezo.Helper;
using Norvezo.Model;
using Norvezo.Services;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using Xamarin.Forms;
using Norvezo.Util;

namespace Norvezo.ViewModel
{
    public class DownloadsViewModel: BaseViewModel, IAsyncDataListener<Download>
    {
        private readonly DownloadDAO _downloadDao;

        private ObservableCollection<Download> _downloads;
        private Download _selected;

        public DownloadsViewModel(int _eventId)
        {
            _downloadDao = new DownloadDAO(this);
            Task.Run(() => _downloadDao.LoadData(_eventId));

            // Both commands cast their parameter to Download, so binding them to any other type
            // throws InvalidCastException when they run.
            DownloadCommand = new Command((file) => StartDownload((Download)file));
            OpenCommand = new Command((file) => OpenFile((Download)file));
            // Refresh re-runs the same background load. Its result replaces Downloads through
            // OnDataRetrieved.
            RefreshCommand = new Command(()=> Task.Run(() => _downloadDao.LoadData(_eventId)));
        }

        public ICommand DownloadCommand { get; set; }

        public ICommand OpenCommand { get; set; }

        public ICommand RefreshCommand { get; set; }

        public Download Selected
        {
            get { return _selected; }
            // Selecting acts like a tap: a downloaded file opens, and a not-downloaded one starts
            // downloading. An item that is neither does nothing. The selection is then reset to
            // null so the same row can be picked again; that reset re-enters this setter and stops
            // at the null check.
            set
            {
                SetProperty(ref _selected, value);

                if (value == null) return;

                if (value.IsDownloaded)
                {
                    OpenFile(value);
                }

                if (value.IsNotDownloaded)
                {
                    StartDownload(value);
                }

                Selected = null;
            }
        }

        public ObservableCollection<Download> Downloads
        {
            // Created on first read so bindings never receive null before the first load.
            get { return _downloads ?? (_downloads = new ObservableCollection<Download>()); }
            set { SetProperty(ref _downloads, value); }
        }

        private void StartDownload(Download download)
        {
            System.Console.WriteLine("DOWNLOAD " + download.Path);

            download.IsDownloading = true;

            var downloadManager = CrossDownloadManager.Current;
            var file = downloadManager.CreateDownloadFile(download.Url);
            // The Download's own handler tracks its state. This view model's handler only logs the
            // status.
            file.PropertyChanged += download.File_PropertyChanged;
            file.PropertyChanged += File_PropertyChanged;

            // The session token goes in the x-access-token header and the file path in the name
            // header.
            file.Headers.Add("x-access-token", Settings.SessionToken);
            file.Headers.Add("name", download.Path);

            downloadManager.Start(file, true);
        }

        private void OpenFile(Download download)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                System.Console.WriteLine("OPEN " + download.Path);
                DependencyService.Get<IDeviceServices>().PreviewFile(download.Path);
            });
        }

        public void OnDataRetrieved(IEnumerable<Download> data)
        {
            // Entries with a null or empty Path are dropped. The whole collection is replaced
            // rather than updated, so SetProperty notifies the bound list.
            Downloads = new ObservableCollection<Download>(data.Where(x => !string.IsNullOrEmpty(x.Path)));
            StopLoading();
        }

        public void OnDetailRetrieved(Download detail)
        {
        }

        private void File_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender is cast to the plugin's file object. Statuses are grouped into
            // in-progress and finished only for logging. A status outside the listed values throws
            // ArgumentOutOfRangeException.
            var file = (IDownloadFile)sender;
            switch (file.Status)
            {
                case DownloadFileStatus.INITIALIZED:
                case DownloadFileStatus.PAUSED:
                case DownloadFileStatus.PENDING:
                case DownloadFileStatus.RUNNING:
                    {
                        System.Console.WriteLine("running");
                        break;
                    }
                case DownloadFileStatus.COMPLETED:
                case DownloadFileStatus.CANCELED:
                case DownloadFileStatus.FAILED:
                    {
                        System.Console.WriteLine("done");
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
