/*
 * Shows that the session exposed by TransactionItemClassAdjustRepository saves and loads
 * adjustments, using one row seeded by SQL and one saved through NHibernate.
 */
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class TransactionItemClassAdjustRepositoryTests : DatabaseTest
    {
        [Fact]
        public void The_session_of_the_repository_stores_and_loads_adjustments()
        {
            Execute("INSERT INTO tbTransactionItemClassAdjust (TransactionItemClassAdjustID) VALUES (1)");
            var repository = new TransactionItemClassAdjustRepository(Session);

            // Save with an explicit identifier stores the new adjustment under id 2.
            repository.Session.Save(new TransactionItemClassAdjust(), 2);
            repository.Session.Flush();
            // Flush writes the insert and Clear empties the session cache, so the Gets below read
            // from the database and not from memory.
            repository.Session.Clear();

            Assert.NotNull(repository.Session.Get<TransactionItemClassAdjust>(1));
            Assert.NotNull(repository.Session.Get<TransactionItemClassAdjust>(2));
            Assert.Null(repository.Session.Get<TransactionItemClassAdjust>(3));
        }
    }
}
