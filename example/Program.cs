// The library's caller, on the SQL Server stand-in (stubs/SqlServer): creates a database from db/*.sql, inserts a
// few rows, sets DataHelper, builds the session factory and prints what repositories of each kind return.
using System;
using System.Data;
using System.IO;
using System.Linq;
using Brinofen.Common.Data;
using Brinofen.Inventory.Data;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Dialect;
using SqlServer;

// Sets up a throwaway database file in the temp folder, loads the schema, procedures and sample
// rows through plain ADO.NET, then reads them back through the library's repositories and prints
// each result. DataHelper's two static settings must be assigned before the first Execute call,
// because Execute opens its connection through DataHelper.
string file = Path.Combine(Path.GetTempPath(), "brinofen-example.db");
// Removes the previous run's file so the scripts start on an empty database; File.Delete does not
// throw when the file is absent.
File.Delete(file);
DataHelper.ProviderFactory = SqlServerFactory.Instance;
DataHelper.ConnectionString = "Data Source=" + file + ";Pooling=False";
// Scripts run in this order: schema, then procedures, then rows, and each call uses its own
// connection.
Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "db", "schema.sql")));
Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "db", "procedures.sql")));
// Sample data: sales item 10 uses items 1 and 2, sales item 11 uses item 2, and transaction 5
// holds sales items 100 and 101, costing 1.25 and 3.40.
Execute(@"INSERT INTO tbItem (ItemID, IncludeInForecast) VALUES (1, 1), (2, 0), (3, 1);
    INSERT INTO tbItemClass (ItemClassID, Description) VALUES (1, 'Produce'), (2, 'Dairy'), (3, 'Bakery');
    INSERT INTO tbSalesItemRecipe (SalesItemID, ItemID) VALUES (10, 1), (10, 2), (11, 2);
    INSERT INTO tbTransactionSalesItem (TransactionSalesItemID, SystemTransactionID) VALUES (100, 5), (101, 5), (102, 6);
    INSERT INTO tbTransactionSalesItemCost (TransactionSalesItemId, SalesCost) VALUES (100, 1.25), (101, 3.40), (102, 9.99);");

// NHibernate gets the same connection string as DataHelper, so both paths reach the same file.
Configuration configuration = new Configuration().DataBaseIntegration(db =>
{
    db.Dialect<MsSql2008Dialect>();
    db.Driver<SqlServerDriver>();
    db.ConnectionString = DataHelper.ConnectionString;
});
configuration.AddAssembly(typeof(ItemRepository).Assembly);
using ISessionFactory sessionFactory = configuration.BuildSessionFactory();
using ISession session = sessionFactory.OpenSession();

var items = new ItemRepository(session);
Console.WriteLine("Item 2, include in forecast: " + items.GetItemByItemID(2).IncludeInForecast);
Console.WriteLine("Items to forecast: " + string.Join(", ", items.GetItemsToForecast().Select(i => i.ItemID)));
Console.WriteLine("Item classes: " + string.Join(", ", new ItemClassRepository(session).GetAll().Select(c => c.Description)));
var recipes = new SalesItemRecipeRepository(session);
Console.WriteLine("Recipe lines of sales item 10: " + string.Join(", ", recipes.GetBySalesItemId(10).Select(r => r.Id)));
Console.WriteLine("Sales items made with item 2: " + string.Join(", ", recipes.ListSalesItemIdsByItemIngredient(2)));
Console.WriteLine("Sales costs of transaction 5: " + string.Join(", ",
    new TransactionSalesItemCostRepository().ListByTransactionSummaryId(5).Select(c => c.TransactionSalesItemId + " = " + c.SalesCost)));

static void Execute(string sql)
{
    using (IDbConnection connection = DataHelper.CreateDbConnection())
    {
        connection.Open();
        DataHelper.CreateCommand(sql, connection, CommandType.Text, null).ExecuteNonQuery();
    }
}
