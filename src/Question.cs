/*
 * Plain data holder tying question text to speaker, participant and schedule item ids.
 */
namespace Norvezo
{
    public class Question
    {
       public int SpeakerId { get; set; }
       public int ParticipantId { get; set; }
       public int ScheduleItemId { get; set; }
       public string QuestionText { get; set; }
    }
}
