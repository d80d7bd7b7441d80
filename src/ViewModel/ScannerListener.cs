/*
 * Callback raised when a scanner finishes; it carries no result data.
 */
namespace Norvezo.ViewModel
{
    public interface ScannerListener
    {
        void onScannerFinished();
    }
}
