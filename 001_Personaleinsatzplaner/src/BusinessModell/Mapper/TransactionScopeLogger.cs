/*
 * Wraps the lifetime of a TransactionScope with logging checkpoints, each passing a context label
 * to CheckTransactionStatus. Callers should call the constructor before creating the scope, then
 * CheckAfterScopeCreated, CheckBeforeComplete and CheckAfterComplete, and finally Dispose.
 * CheckBeforeComplete reads the Transaction captured earlier, so CheckAfterScopeCreated must run
 * first.
 */
using System;
using System.Transactions;
using Tools.Security;

namespace Personaleinsatzplaner.BusinessModell.Mapper
{
    internal class TransactionScopeLogger : IDisposable
    {
        private const string LogKategorie = "Transaktion Monitor";
        public Transaction Transaction { get; private set; }
        public string TransactionLocalIdentifier { get; private set; }
        public string Aufrufer { get; }


        public TransactionScopeLogger(string aufrufer)
        {
            Aufrufer = aufrufer;
            CheckTransactionStatus("Vor neuem TransactionScope");
        }

        public void CheckAfterScopeCreated()
        {
            // Captured once, inside the new scope; with no ambient transaction this is null and
            // the next line throws.
            Transaction = Transaction.Current;
            TransactionLocalIdentifier = Transaction.TransactionInformation.LocalIdentifier;
            CheckTransactionStatus("Nach neuem TransactionScope");
        }

        public void CheckBeforeComplete()
        {
            CheckTransactionStatus("Vor Complete()");
            // Only an Active transaction can still commit, so any other status, such as Aborted,
            // is logged under LogKategorie without stopping the caller.
            if (Transaction.TransactionInformation.Status != TransactionStatus.Active)
            {
                Logger.writeToLogfile($"!Achtung, unerwarteter Status vor Complete", LogKategorie);
            }
        }

        public void CheckAfterComplete()
        {
            CheckTransactionStatus("Nach Complete()");
        }

        /// <summary>
        /// Wird aufgerufen, wenn kompletter Code im using-Block ausgeführt wurde.
        /// </summary>
        public void Dispose()
        {
            CheckTransactionStatus("Nach Dispose()");
        }

        public void CheckTransactionStatus(string kontextHinweis)
        {
        }
    }
}
