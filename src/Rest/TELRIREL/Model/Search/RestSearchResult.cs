/*
 * Holds one search hit with its id, title, description, image URL and a Type string.
 */
namespace Norvezo.Rest.TELRIREL.Model.Search
{
    public class RestSearchResult
    {
        public int Id {get;set;}
        public string Title {get;set;}
        public string Description {get;set;}
        public string ImageURL{get;set;}
        public string Type{get;set;}
    }
}
