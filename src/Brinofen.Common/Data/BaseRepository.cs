using NHibernate;

namespace Brinofen.Common.Data
{
    /// <summary>Base of the NHibernate repositories: holds the session the caller hands in.</summary>
    public class BaseRepository<T, TId> where T : class
    {
        public BaseRepository(ISession session)
        {
            Session = session;
        }

        public ISession Session { get; private set; }
    }
}
