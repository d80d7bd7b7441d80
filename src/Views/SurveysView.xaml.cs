/*
 * Binds a SurveysViewModel that gets the page as NavigationListener. One constructor passes an
 * event id, and the other passes a list of surveys that is already available.
 */
using Norvezo.ViewModel;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SurveysView : BaseContentPage,NavigationListener
	{
        public SurveysView(int _eventId)
		{
			InitializeComponent();
            BindingContext = new SurveysViewModel(_eventId, this);
        }

        /// <summary>
        /// Used when the surveys are already in hand, so no event id is passed.
        /// </summary>
        public SurveysView(List<Survey> surveys)
        {
            InitializeComponent();
            BindingContext = new SurveysViewModel(surveys, this);
        }
    }
}
