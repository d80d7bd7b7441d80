/*
 * Platform-specific device actions called from shared code: clipboard, sharing, maps, file checks
 * and previews, keyboard dismissal, logging and custom tabs.
 */
using System;

using Xamarin.Forms;

namespace Norvezo.Services
{
    public interface IDeviceServices
    {
        void CopyToClipboard(string text);
        void DoShare(string content);
        String MapAction(String address);
        bool FileExists(string fileName);
        bool PreviewFile(String path);
        void DismissKeyboard();

        void PrintLog(String output);

        void loadCustomTab(string url);
    }
}
