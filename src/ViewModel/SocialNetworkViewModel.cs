/*
 * Empty view model that adds nothing beyond BaseViewModel.
 */
namespace Norvezo.ViewModel
{
    public class SocialNetworkViewModel: BaseViewModel
    {
        public SocialNetworkViewModel()
        {

        }
    }
}
