/*
 * Rejects a product-list promise; both failure answers pass a new, empty UpdateProductListResult
 * as Result.
 */
using System;

namespace cyreno.Unity.Infrastructure.Purchasing.Exceptions
{
    public class UpdateProductListFailedException : Exception
    {
        public UpdateProductListFailedException(string message, UpdateProductListResult result) : base(message)
        {
            Result = result;
        }

        public UpdateProductListResult Result { get; private set; }
    }
}
