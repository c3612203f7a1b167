/*
 * Rejects a consume promise; ConsumeResult keeps the product id, which is left unset when billing
 * was not initialized.
 */
using System;

namespace cyreno.Unity.Infrastructure.Purchasing.Exceptions
{
    public class ConsumeProductFailedException : Exception
    {
        public ConsumeProductFailedException(string message, ConsumeProductResult consumeResult) : base(message)
        {
            ConsumeResult = consumeResult;
        }

        public ConsumeProductResult ConsumeResult { get; private set; }
    }
}
