/*
 * Wraps a TransactionScope, suppressing the data center's change events while the scope is open.
 * Each constructor stores the changed objects, saves and sets the event suppression flag, and
 * opens a scope whose timeout depends on the number of changes unless one is given. Complete
 * commits the work. Dispose closes the scope, restores the previous suppression flag, and then
 * raises a single event listing all the changes.
 */
using Personaleinsatzplaner.BusinessModell.Mapper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

namespace Personaleinsatzplaner.BusinessModell.Mapper
{
    public sealed class TransactionScopeWithFinalEvent : IDisposable
    {
        /// <summary>
        /// Holds the suppression flag as it was before this scope, so nested scopes restore their
        /// outer state correctly.
        /// </summary>
        bool tmpEventEnab;
        TransactionScope transactionScope;
        TransactionScopeLogger transactionScopeLogger = null;
        
        /// <summary>
        /// A HashSet, so an object passed more than once is reported only once.
        /// </summary>
        internal HashSet<datenbankKlasse> changes;

        DatenZentrum datenzentrum;

        public bool CriticalChange { get; set; }

        void CreateNewTransaction(TimeSpan pTimeout)
        {
            this.transactionScopeLogger = new TransactionScopeLogger("TransactionScopeWithFinalEvent");
            this.transactionScope = new TransactionScope(TransactionScopeOption.Required, pTimeout);
            this.transactionScopeLogger.CheckAfterScopeCreated();
        }

        /// <summary>
        /// When false, Dispose raises no event.
        /// </summary>
        private bool finalEvent =true;

        public TransactionScopeWithFinalEvent(DatenZentrum dz ,params datenbankKlasse[] pChanges)
        {
            this.datenzentrum = dz;
            this.changes = pChanges.ToHashSet();

            this.init();
            this.CreateNewTransaction(DatenbankAustausch.GetTimeoutTimeSpan(this.changes.Count()));
        }
        public TransactionScopeWithFinalEvent(DatenZentrum dz, params IEnumerable[] pChanges)
        {
            this.datenzentrum = dz;
            // Cast throws InvalidCastException for elements that are not datenbankKlasse; this
            // happens before init, so events are not suppressed yet.
            this.changes = pChanges.SelectMany(x => x.Cast<datenbankKlasse>()).ToHashSet();

            this.init();
            this.CreateNewTransaction(DatenbankAustausch.GetTimeoutTimeSpan(this.changes.Count()));
        }

        public TransactionScopeWithFinalEvent(DatenZentrum dz, bool pFinalEvent, params IEnumerable[] pChanges)
        {
            this.datenzentrum = dz;
            this.changes = pChanges.SelectMany(x => x.Cast<datenbankKlasse>()).ToHashSet();

            this.init();
            this.CreateNewTransaction(DatenbankAustausch.GetTimeoutTimeSpan(this.changes.Count()));
            // Set after the scope is created, so the event choice does not affect the timeout.
            this.finalEvent = pFinalEvent;
        }
        public TransactionScopeWithFinalEvent(DatenZentrum dz, TimeSpan pTimeout, params IEnumerable[] pChanges)
        {
            this.datenzentrum = dz;
            this.changes = pChanges.SelectMany(x => x.Cast<datenbankKlasse>()).ToHashSet();

            this.init();
            this.CreateNewTransaction(pTimeout);
        }

        /// <summary>
        /// Must be called before Dispose; a TransactionScope disposed without Complete rolls back.
        /// </summary>
        public void Complete()
        {
            this.transactionScopeLogger.CheckBeforeComplete();
            // Bestätigen, dass mit den Änderungen zu frieden wird
            this.transactionScope.Complete();
        }

        void init()
        {
            this.tmpEventEnab = this.datenzentrum.EventsUnterdruecken;
            this.datenzentrum.EventsUnterdruecken = true;
        }

        /// <summary>
        /// The finally block restores event suppression even if disposing the scope throws, but the
        /// event is then not raised. The flag is restored before RaiseEvent so that the final event
        /// is not suppressed itself.
        /// </summary>
        public void Dispose()
        {
            this.transactionScopeLogger.CheckAfterComplete();
            try
            {
                this.transactionScope.Dispose();
            }
            finally
            {
                this.transactionScopeLogger.Dispose();

                this.datenzentrum.EventsUnterdruecken = this.tmpEventEnab;
            }
            if (this.finalEvent) this.datenzentrum.RaiseEvent(changes.ToList(), true, this.CriticalChange);
        }
    }
}
