using System.Data;

namespace Brinofen.Common.Data
{
    /// <summary>Data access of one business object type and its list type.</summary>
    public interface IDao<T, TList, TId>
    {
        T GetById(TId id);
        TList GetAll();
        int Save(T entity);
        int Save(T entity, IDbTransaction transaction);
        int Delete(T entity);
    }
}
