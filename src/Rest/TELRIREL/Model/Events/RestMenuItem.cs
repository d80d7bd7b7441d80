/*
 * Describes one event menu entry by its id, two name fields and a description.
 */
namespace Norvezo.Rest.TELRIREL.Model.Events
{
    public class RestMenuItem
    {
        public int MenuId { get; set; }
        public string Name { get; set; }
        public string MenuName { get; set; }
        public string Desc { get; set; }
    }
}
