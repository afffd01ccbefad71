/*
 * Reads, counts and saves ModifierRule records. A rule can be fetched by its int execution order
 * number, and a call can return the rules that come after a given order number.
 */
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IModifierRuleRepository
    {
        IEnumerable<ModifierRule> GetModifierRules();
        IEnumerable<ModifierRule> GetByModifierId(long id);
        ModifierRule GetModifierRuleByExecutionOrder(int orderNumber);
        IEnumerable<ModifierRule> GetModifierRulesAfterExecutionOrder(int orderNumber);
        int GetNumberOfRules();
        void Save(ModifierRule rule);
    }
}
