using System.Collections.Generic;
using System.Linq;

namespace Norvezo.Rest.TELRIREL.Mapper
{
    public static class MapperHelper
    {
        /// <summary>
        /// Maps each wire entity to its domain entity; a null list maps to an empty one, as
        /// callers iterate the result without checks.
        /// </summary>
        public static IList<TDomain> ToDomainEntities<TDomain, TRepo>(this IEnumerable<TRepo> source, IMapper<TDomain, TRepo> mapper)
        {
            return source == null ? new List<TDomain>() : source.Select(mapper.ToDomainEntity).ToList();
        }
    }
}
