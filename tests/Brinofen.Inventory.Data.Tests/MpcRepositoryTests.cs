/*
 * Checks the two update methods of MpcRepository, which takes no session, by reading the results
 * back through Scalar. The constructor seeds MPCs 1 and 2 with details 10 and 20, with every
 * adjustment setting off.
 */
using System;
using System.Data;
using Brinofen.Common.Data;
using Brinofen.Inventory.Data.Interfaces;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class MpcRepositoryTests : DatabaseTest
    {
        private readonly IMpcRepository repository = new MpcRepository();

        public MpcRepositoryTests()
        {
            Execute(@"INSERT INTO tbMPC (MPCID) VALUES (1), (2);
                INSERT INTO tbMPCItemDetail (MPCItemDetailID, MPCID, UsePMAdjustment, OverrideCalculatedPMAdjustment, ActualPMAdjustment) VALUES (10, 1, 0, 0, 0), (20, 2, 0, 0, 0)");
        }

        /// <summary>
        /// Opens a fresh connection for each query and disposes it after reading one value.
        /// </summary>
        private static object Scalar(string sql)
        {
            using (IDbConnection connection = DataHelper.CreateDbConnection())
            {
                connection.Open();
                return DataHelper.CreateCommand(sql, connection, CommandType.Text, null).ExecuteScalar();
            }
        }

        [Fact]
        public void UpdateMPCItemDetailPMAdjustment_sets_the_settings_of_the_detail()
        {
            // The method returns the affected row count. Detail 10 gives 1 and leaves detail 20
            // unchanged; the missing detail 30 gives 0.
            Assert.Equal(1, repository.UpdateMPCItemDetailPMAdjustment(10, true, true, 1.2345m));

            Assert.Equal(true, Scalar("SELECT UsePMAdjustment FROM tbMPCItemDetail WHERE MPCItemDetailID = 10"));
            Assert.Equal(true, Scalar("SELECT OverrideCalculatedPMAdjustment FROM tbMPCItemDetail WHERE MPCItemDetailID = 10"));
            Assert.Equal(1.2345m, Scalar("SELECT ActualPMAdjustment FROM tbMPCItemDetail WHERE MPCItemDetailID = 10"));
            Assert.Equal(false, Scalar("SELECT UsePMAdjustment FROM tbMPCItemDetail WHERE MPCItemDetailID = 20"));
            Assert.Equal(0, repository.UpdateMPCItemDetailPMAdjustment(30, true, false, 1m));
        }

        [Fact]
        public void UpdatePMStartTime_sets_the_start_time_of_the_owning_mpc()
        {
            DateTime start = new DateTime(2024, 3, 4, 14, 30, 0);

            // The method takes a detail id, not an MPC id. Detail 20 belongs to MPC 2, whose
            // PMStartTime is set while MPC 1's stays NULL.
            Assert.Equal(1, repository.UpdatePMStartTime(20, start));

            Assert.Equal(start, Scalar("SELECT PMStartTime FROM tbMPC WHERE MPCID = 2"));
            Assert.Equal(DBNull.Value, Scalar("SELECT PMStartTime FROM tbMPC WHERE MPCID = 1"));
        }
    }
}
