/*
 * Maps a REST menu item to a domain MenuItem, in that direction only; mapping back throws
 * NotImplementedException.
 */
using System;
using Norvezo.Rest.TELRIREL.Model.Events;

namespace Norvezo.Rest.TELRIREL.Mapper
{
    public class RestMenuItemMapper : IMapper<MenuItem, RestMenuItem>
    {
        public MenuItem ToDomainEntity(RestMenuItem source)
        {
            if (source == null){ return null; }
            // The title falls back to Name only when MenuName is null or empty, so a record with
            // both set shows MenuName.
            return new MenuItem
            {
                MenuId = source.MenuId,
                MenuTitle = string.IsNullOrEmpty(source.MenuName) ? source.Name : source.MenuName
            };
        }

        public RestMenuItem ToRepositoryEntity(MenuItem source)
        {
            throw new NotImplementedException();
        }
    }
}
