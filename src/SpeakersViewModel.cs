/*
 * Holds a list of speakers for binding and a command taking a string id. The list is created empty
 * on first read if none was set.
 */
using Norvezo;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime;
using System.Windows.Input;
using Xamarin.Forms;

namespace Norvezo
{
	public class SpeakersViewModel:BaseViewModel
	{
		private IList<Speaker> _speakers;
		public SpeakersViewModel(IList<Speaker> speakers)
		{
			Speakers = speakers;

			// The command parameter must be a string or null; any other type makes this cast
			// throw.
			NewQuestionCommand = new Command((id) => SendQuestion((string)id));		
		}

		public IList<Speaker> Speakers { 
			get {
				if (_speakers == null)
					_speakers = new List<Speaker>();
				return _speakers;
			}
			set {
				SetProperty(ref _speakers, value);
			}
		}
		
		public ICommand NewQuestionCommand
		{
			get;set;
		}
		
		private void SendQuestion(string id) {
			
		}
	}
}
