/*
 * Holds the product id a consume answer reports, and prints it as "ProductId: " followed by the
 * id.
 */
namespace cyreno.Unity.Infrastructure.Purchasing
{
    public class ConsumeProductResult
    {
        public string ProductId { get; set; }

        public override string ToString()
        {
            return string.Format("ProductId: {0}", ProductId);
        }
    }
}
