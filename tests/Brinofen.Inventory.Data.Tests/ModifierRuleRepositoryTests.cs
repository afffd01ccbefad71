/*
 * Checks the ModifierRuleRepository queries and Save over four rules seeded by the constructor.
 * The Save tests clear the Session before reading back, so the rule is loaded from the database
 * rather than from the session cache.
 */
using System.Linq;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class ModifierRuleRepositoryTests : DatabaseTest
    {
        private readonly ModifierRuleRepository repository;

        public ModifierRuleRepositoryTests()
        {
            repository = new ModifierRuleRepository(Session);
            // Rules as (id, modifier, execution order): (1,1,2), (2,1,1) inactive, (3,2,3) and
            // (4,1,4). Rule 3's replacement points to item 100; rule 4's has no item.
            Execute(@"INSERT INTO tbSalesItem (SalesItemID) VALUES (1), (2);
                INSERT INTO tbItem (ItemID, IncludeInForecast) VALUES (100, 0);
                INSERT INTO tbModifierRule (ModifierRuleID, ModifierSalesItemID, ExecutionOrder, Active) VALUES (1, 1, 2, 1), (2, 1, 1, 0), (3, 2, 3, 1), (4, 1, 4, 1);
                INSERT INTO tbModifierReplacement (ModifierRuleID, ItemID) VALUES (3, 100), (4, NULL)");
        }

        [Fact]
        public void Rules_are_queried_in_order_by_modifier_and_by_execution_order()
        {
            // GetModifierRules follows execution order and includes the inactive rule 2.
            // GetByModifierId(1) leaves rule 2 out. The query for rules after order 2 is strict,
            // so rule 1, at order 2, is excluded.
            Assert.Equal(new[] { 2, 1, 3, 4 }, repository.GetModifierRules().Select(r => r.Id));
            Assert.Equal(new[] { 1, 4 }, repository.GetByModifierId(1).Select(r => r.Id));
            Assert.Equal(100, repository.GetModifierRuleByExecutionOrder(3).Replacement.Item.ItemID);
            Assert.Null(repository.GetModifierRuleByExecutionOrder(9));
            Assert.Equal(new[] { 3, 4 }, repository.GetModifierRulesAfterExecutionOrder(2).Select(r => r.Id).OrderBy(id => id));
        }

        [Fact]
        public void GetNumberOfRules_counts_the_rules()
        {
            Assert.Equal(4, repository.GetNumberOfRules());
        }

        [Fact]
        public void Save_inserts_a_new_rule_before_its_replacement()
        {
            var item = Session.Get<Brinofen.BusinessObjects.Item>(100L);
            var rule = new ModifierRule { ExecutionOrder = 5, Active = true, ModifierSalesItem = Session.Load<ModifierSalesItem>(2L), Replacement = new ModifierReplacement { Item = item } };

            repository.Save(rule);
            Session.Clear();

            var saved = repository.GetModifierRuleByExecutionOrder(5);
            Assert.Equal(rule.Id, saved.Id);
            // The replacement stores the new rule's id, so the rule row must have its id before
            // the replacement is written.
            Assert.Equal(rule.Id, saved.Replacement.ModifierRuleID);
            Assert.Equal(100, saved.Replacement.Item.ItemID);
            Assert.Equal(5, repository.GetNumberOfRules());
        }

        [Fact]
        public void Save_deletes_the_replacement_without_item_of_an_existing_rule()
        {
            // Rule 4's replacement has no item, and after Save and a reload it is gone.
            var rule = repository.GetModifierRuleByExecutionOrder(4);
            rule.Active = false;

            repository.Save(rule);
            Session.Clear();

            var saved = repository.GetModifierRuleByExecutionOrder(4);
            Assert.Null(saved.Replacement);
            Assert.False(saved.Active);
        }
    }
}
