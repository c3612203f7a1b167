/*
 * Carries the product ids from a store's product-list update and renders them as text.
 */
using System.Collections.Generic;

namespace cyreno.Unity.Infrastructure.Purchasing
{
    public class UpdateProductListResult
    {
        public List<string> Products { get; set; }

        public override string ToString()
        {
            // A null list prints "none", but an empty list prints nothing after the label.
            return string.Format("Products: {0}", Products == null ? "none" : string.Join(",", Products.ToArray()));
        }
    }
}
