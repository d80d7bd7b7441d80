/*
 * Maps a REST search hit to a domain SearchResult and replaces the raw type key with a display
 * label. ToRepositoryEntity returns null instead of mapping back.
 */
using System;
using Norvezo.Model;
using Norvezo.Rest.TELRIREL.Model.Search;
using Norvezo.Util;

namespace Norvezo.Rest.TELRIREL.Mapper
{
    public class RestSearchResultMapper : IMapper<SearchResult, RestSearchResult>
    {
        public SearchResult ToDomainEntity(RestSearchResult source)
        {
            if (source == null) { return null; }
            // An empty image path leaves ImageURL null rather than empty. Otherwise backslashes
            // become slashes and the result is prefixed with the base image URL.
            var searchResult = new SearchResult
            {
                Id = source.Id,
                Description = source.Description,
                ImageURL = string.IsNullOrEmpty(source.ImageURL) ? null : App.BASE_IMAGE_URL + UrlUtil.FixUrl(source.ImageURL),
                Title = source.Title
            };

            // Only the four listed keys get a label. Any other key, including null, matches no
            // case and leaves Type at its default.
            switch (source.Type)
            {
                case "activity":
                    searchResult.Type = "Palestras";
                    break;
                case "event":
                    searchResult.Type = "Eventos";
                    break;
                case "panelist":
                    searchResult.Type = "Palestrantes";
                    break;
                case "partner":
                    searchResult.Type = "Parceiros";
                    break;
            }

            return searchResult;
        }

        public RestSearchResult ToRepositoryEntity(SearchResult source)
        {
            return null;
        }
    }
}
