/*
 * Posts a question on a worker thread and reports back on the main thread: OnDetailRetrieved gets
 * the question on success and null when offline or on failure.
 */
using Norvezo.Model;
using Norvezo.Rest.TELRIREL;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Norvezo
{
	public class QuestionDAO : BaseDAO
	{
		TelrirelApiRest rest;
		IAsyncDataListener<Question> _listener;

		public QuestionDAO(IAsyncDataListener<Question> listener)
		{
			rest = new TelrirelApiRest();
			_listener = listener;
		}

		public async Task SendQuestion(Question question)
		{
			try
			{
				if (!App.HasInternetConnection)
				{
					_listener.OnDetailRetrieved(null);
					return;
				}


				// Awaiting the continuation only waits for the hand-off to the main thread, so
				// SendQuestion can return before the listener runs.
				await Task.Run(() => rest.PostQuestion(Helper.Settings.SessionToken, question.QuestionText, question.SpeakerId, question.ParticipantId, question.ScheduleItemId)).ContinueWith((questionTask) =>
				{
					Device.BeginInvokeOnMainThread(() =>
					{

						// Exception is checked first because reading Result on a faulted task
						// throws; a null result also counts as a failure.
						if (questionTask.Exception != null || questionTask.Result == null)
						{
							Console.WriteLine("ERRO AO ENVIAR PERGUNTA");
							_listener.OnDetailRetrieved(null);
						}
						else
							_listener.OnDetailRetrieved(question);
					});

				});
			} catch (Exception e)
			{
				Console.WriteLine(e.Message);
				_listener.OnDetailRetrieved(null);
			}
		}
	}
}
