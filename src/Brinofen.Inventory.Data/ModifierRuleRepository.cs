/*
 * Reads and writes ModifierRule entities through the repository's NHibernate session. Each method
 * runs its work inside its own transaction and commits it before returning. The read methods use
 * read-uncommitted isolation and return lists that are already loaded, most of them sorted by
 * ExecutionOrder. Save uses read-committed isolation and, for a new rule, saves the rule and its
 * Replacement in two steps so that the Replacement can carry the rule's Id.
 */
using Brinofen.Common.Data;
using Brinofen.Common.Data.Impl;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;
using NHibernate;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using NHibernate.Criterion;

namespace Brinofen.Inventory.Data
{
    public class ModifierRuleRepository : BaseRepository<ModifierRule, int>, IModifierRuleRepository
    {
        public ModifierRuleRepository(ISession session) : base(session)
        {
        }

        /// <summary>
        /// Returns every rule, active or not, in ascending ExecutionOrder. Read-uncommitted
        /// isolation means rows that other transactions have written but not yet committed may be
        /// included.
        /// </summary>
        public IEnumerable<ModifierRule> GetModifierRules()
        {
            IList<ModifierRule> modifierRules;
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                modifierRules =
                    Session.QueryOver<ModifierRule>()
                           .OrderBy(x => x.ExecutionOrder)
                           .Asc.List();

                transaction.Commit();
            }

            return modifierRules;
        }

        /// <summary>
        /// Returns only the active rules whose ModifierSalesItem has the given Id, lowest
        /// ExecutionOrder first. An Id that matches nothing gives an empty list.
        /// </summary>
        public IEnumerable<ModifierRule> GetByModifierId(long id)
        {
            IList<ModifierRule> modifierRules;
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                modifierRules =
                    Session.QueryOver<ModifierRule>()
                           .Where(x => x.ModifierSalesItem.Id == id && x.Active)
                           .OrderBy(x => x.ExecutionOrder)
                           .Asc.List();

                transaction.Commit();
            }

            return modifierRules;
        }

        /// <summary>
        /// Returns the rule at that ExecutionOrder, or null when no rule has it. SingleOrDefault
        /// expects at most one match, so execution orders are treated here as unique.
        /// </summary>
        public ModifierRule GetModifierRuleByExecutionOrder(int orderNumber)
        {
            ModifierRule modifierRule;
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                modifierRule = Session.QueryOver<ModifierRule>()
                                        .Where(x => x.ExecutionOrder == orderNumber)
                                        .SingleOrDefault();

                transaction.Commit();
            }

            return modifierRule;
        }
        
        /// <summary>
        /// Returns the rules whose ExecutionOrder is strictly greater than orderNumber, inactive
        /// ones included, with no ordering applied by the query.
        /// </summary>
        public IEnumerable<ModifierRule> GetModifierRulesAfterExecutionOrder(int orderNumber)
        {
            IList<ModifierRule> modifierRules;
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                modifierRules = Session.QueryOver<ModifierRule>()
                                        .Where(x => x.ExecutionOrder > orderNumber)
                                        .List();

                transaction.Commit();
            }

            return modifierRules;
        }

        public int GetNumberOfRules()
        {
            var numberOfModifierRules = 0;
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                // The future count query runs when Value is read, which is still inside the
                // transaction. It counts every rule, with no Active filter.
                numberOfModifierRules = Session.QueryOver<ModifierRule>().ToRowCountQuery().FutureValue<int>().Value;

                transaction.Commit();
            }

            return numberOfModifierRules;
        }

        public void Save(ModifierRule rule)
        {
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                ModifierReplacement tempReplacement = null;

                //New Modifier Rule
                if (rule.Id <= 0)
                {
                    //Extract the Replacement Object so Replacement can be inserted after the Modifier Rule ID is generated during the insert for existing Mod.
                    if (rule.Replacement != null)
                    {
                        tempReplacement = rule.Replacement;
                        rule.Replacement = null;
                    }
                }
                else //Existing Modifier Rule
                {
                    //If the Modifier Rule has a Relacment that has an empty Item...that is bad, so delete it.
                    if (rule.Replacement != null && rule.Replacement.Item == null)
                    {
                        // The Replacement is deleted and also cleared from the rule, so the rule
                        // goes to Save without one.
                        Session.Delete(rule.Replacement);
                        rule.Replacement = null;
                    }
                }

                Session.Save(rule);

                //Save Replacement Object.
                if (tempReplacement != null)
                {
                    // Say the first save of a new rule produced Id 42. The held-back Replacement
                    // then gets ModifierRuleID 42, is put back on the rule, and the rule is passed
                    // to Save again with the Replacement attached.
                    tempReplacement.ModifierRuleID = rule.Id;
                    rule.Replacement = tempReplacement;
                    Session.Save(rule);
                }

                
                transaction.Commit();
            }
        }

    }
}
