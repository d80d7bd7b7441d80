namespace Norvezo.Rest.TELRIREL.Mapper
{
    /// <summary>
    ///     Abstract Mapper bertugas untuk mapping antara objek di layer repository dan layer domain
    /// </summary>
    /// <typeparam name="TDomainEntity">TModel</typeparam>
    /// <typeparam name="TRepositoryEntity">TEntity</typeparam>
    public interface IMapper<TDomainEntity, TRepositoryEntity>
    {
        /// <summary>
        ///     Implementation bertugas untuk mengubah <code>TRepositoryEntity</code> menjadi <code>TDomainEntity</code>
        /// </summary>
        /// <param name="source">TEntity</param>
        /// <returns>TModel</returns>
        TDomainEntity ToDomainEntity(TRepositoryEntity source);

        /// <summary>
        ///     Implementation bertugas untuk mengubah <code>TDomainEntity</code> menjadi <code>TRepositoryEntity</code>
        /// </summary>
        /// <param name="source">TModel</param>
        /// <returns>TEntity</returns>
        TRepositoryEntity ToRepositoryEntity(TDomainEntity source);
    }
}
