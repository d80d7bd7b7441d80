// Stand-in for the Plugin.DownloadManager package: downloads with HttpClient in the background,
// sending the file's Headers as request headers, to the path PathNameForDownloadedFile gives, and
// raises PropertyChanged("Status") RUNNING then COMPLETED or FAILED.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Plugin.DownloadManager.Abstractions
{
    public enum DownloadFileStatus
    {
        INITIALIZED,
        PENDING,
        RUNNING,
        PAUSED,
        COMPLETED,
        CANCELED,
        FAILED
    }

    public interface IDownloadFile : INotifyPropertyChanged
    {
        string Url { get; }

        IDictionary<string, string> Headers { get; }

        DownloadFileStatus Status { get; }
    }

    public interface IDownloadManager
    {
        IDownloadFile CreateDownloadFile(string url);

        void Start(IDownloadFile file, bool mobileNetworkAllowed);

        Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }
    }
}

namespace Plugin.DownloadManager
{
    using Plugin.DownloadManager.Abstractions;

    public static class CrossDownloadManager
    {
        public static IDownloadManager Current { get; } = new HttpDownloadManager();
    }

    internal sealed class HttpDownloadFile : IDownloadFile
    {
        private DownloadFileStatus status = DownloadFileStatus.INITIALIZED;

        public HttpDownloadFile(string url)
        {
            Url = url;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Url { get; }

        public IDictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        public DownloadFileStatus Status
        {
            get => status;
            set
            {
                if (status == value)
                {
                    return;
                }
                status = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
            }
        }
    }

    internal sealed class HttpDownloadManager : IDownloadManager
    {
        // Header values such as the "name" file path may hold accented letters, so they are sent
        // as UTF-8 instead of being refused as non-ASCII.
        private static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler
        {
            RequestHeaderEncodingSelector = (name, request) => Encoding.UTF8
        });

        public Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }

        public IDownloadFile CreateDownloadFile(string url)
        {
            return new HttpDownloadFile(url);
        }

        /// <summary>
        /// The mobileNetworkAllowed argument is ignored, so the download runs on any connection,
        /// unlike the package on Android, which keeps a download off mobile networks when it is
        /// false.
        /// </summary>
        public void Start(IDownloadFile file, bool mobileNetworkAllowed)
        {
            var download = (HttpDownloadFile)file;
            download.Status = DownloadFileStatus.PENDING;
            Task.Run(() => DownloadAsync(download));
        }

        private async Task DownloadAsync(HttpDownloadFile file)
        {
            string temp = null;
            try
            {
                file.Status = DownloadFileStatus.RUNNING;
                var path = (PathNameForDownloadedFile ?? DefaultPath)(file);
                var folder = Path.GetDirectoryName(Path.GetFullPath(path));
                Directory.CreateDirectory(folder);

                using (var request = new HttpRequestMessage(HttpMethod.Get, file.Url))
                {
                    foreach (var header in file.Headers)
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value ?? string.Empty);
                    }
                    using (var response = await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                    {
                        response.EnsureSuccessStatusCode();
                        temp = path + ".download";
                        using (var output = File.Create(temp))
                        {
                            await response.Content.CopyToAsync(output).ConfigureAwait(false);
                        }
                    }
                }
                File.Move(temp, path, true);
                temp = null;
                file.Status = DownloadFileStatus.COMPLETED;
            }
            catch (Exception e)
            {
                Console.WriteLine("Download of " + file.Url + " failed: " + e.Message);
                if (temp != null)
                {
                    try
                    {
                        File.Delete(temp);
                    }
                    catch (IOException)
                    {
                    }
                }
                file.Status = DownloadFileStatus.FAILED;
            }
        }

        /// <summary>
        /// Without a PathNameForDownloadedFile: a Downloads folder in $NORVEZO_HOME or the personal
        /// folder, named by the "name" header or the URL.
        /// </summary>
        private static string DefaultPath(IDownloadFile file)
        {
            var home = Environment.GetEnvironmentVariable("NORVEZO_HOME");
            if (string.IsNullOrEmpty(home))
            {
                home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            file.Headers.TryGetValue("name", out var name);
            if (string.IsNullOrEmpty(name))
            {
                name = Path.GetFileName(new Uri(file.Url).LocalPath);
            }
            return Path.Combine(home, "Downloads", Path.GetFileName(name));
        }
    }
}
