/*
 * Holds one downloadable material record from the REST layer: its path, file type, URL, creation
 * time and the AvailableAll flag.
 */
using System;

namespace Norvezo.Rest.TELRIREL.Model.Downloads
{
    public class RestDownload
    {
        public int MaterialId { get; set; }
        public string Path { get; set; }
        public string FileType { get; set; }
        public string Url { get; set; }
        public DateTime Created { get; set; }
        public bool AvailableAll { get; set; }
    }
}
