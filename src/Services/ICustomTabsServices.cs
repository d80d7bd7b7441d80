/*
 * Platform service that opens a URL in a custom browser tab.
 */
namespace Norvezo.Services
{
    public interface ICustomTabsServices
    {
        void loadCustomTab(string url);
    }
}
