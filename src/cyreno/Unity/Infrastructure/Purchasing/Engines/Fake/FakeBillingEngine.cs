/*
 * Answers every billing request synchronously, inside the same call, by invoking the observer
 * directly. Initialize reports billing created, and a product list request returns an empty list
 * whatever ids are asked for. A purchase always succeeds with a made-up receipt, and a consume is
 * reported as done. There is no native side, no holder object and no readiness check, so
 * Initialize must be called first or the other methods dereference a null observer. Unlike the
 * platform engines, the class does not derive from BillingEngineBase.
 */
using System.Collections.Generic;
using cyreno.Unity.Infrastructure.Serialization.Json;

namespace cyreno.Unity.Infrastructure.Purchasing.Engines.Fake
{
    /// <summary>
    /// Fake interface to imitate purchasing on Unity3d editor play mode.
    /// </summary>
    public class FakeBillingEngine : IBillingEngine, IBillingInteractionInterface
    {
        private BillingObserverBase _billingObserver;

        /// <summary>
        /// Fixed opening of the fake receipt JSON: an object with a "receipt" key holding a
        /// constant string value, followed by the "productId" key with its string value left open
        /// for FormatReceiptFor to fill. That constant does not depend on the product id.
        /// </summary>
        const string iOSReceiptBegin = "{\"receipt\":\"ewoJInNpZ25hdHVyZSIgPSAiQXNtVENNNVp3eGZNMzJLUEJ2QUZDbWJWMDl3T0sxNjJRVm0rcUVLejZHaHFHTlEvRkxZaURjNlIwWnNtVGU5akVMWStIV0ovaUM5bkFiaExLT1JMY3ZZdTFkUkRDaStWdnhYMlhGeXpuT3pWSGVTWE9CYkRrcGxoSEprb2R6YzlmWXJPVFNXWVJYcU5GdGVhT3Z0MEpwRjFWUmdUWXpobkl1amsvQWpWRlRUUkFBQURWekNDQTFNd2dnSTdvQU1DQVFJQ0NCdXA0K1BBaG0vTE1BMEdDU3FHU0liM0RRRUJCUVVBTUg4eEN6QUpCZ05WQkFZVEFsVlRNUk13RVFZRFZRUUtEQXBCY0hCc1pTQkpibU11TVNZd0pBWURWUVFMREIxQmNIQnNaU0JEWlhKMGFXWnBZMkYwYVc5dUlFRjFkR2h2Y21sMGVURXpNREVHQTFVRUF3d3FRWEJ3YkdVZ2FWUjFibVZ6SUZOMGIzSmxJRU5sY25ScFptbGpZWFJwYjI0Z1FYVjBhRzl5YVhSNU1CNFhEVEUwTURZd056QXdNREl5TVZvWERURTJNRFV4T0RFNE16RXpNRm93WkRFak1DRUdBMVVFQXd3YVVIVnlZMmhoYzJWU1pXTmxhWEIwUTJWeWRHbG1hV05oZEdVeEd6QVpCZ05WQkFzTUVrRndjR3hsSUdsVWRXNWxjeUJUZEc5eVpURVRNQkVHQTFVRUNnd0tRWEJ3YkdVZ1NXNWpMakVMTUFrR0ExVUVCaE1DVlZNd2daOHdEUVlKS29aSWh2Y05BUUVCQlFBRGdZMEFNSUdKQW9HQkFNbVRFdUxnamltTHdSSnh5MW9FZjBlc1VORFZFSWU2d0Rzbm5hbDE0aE5CdDF2MTk1WDZuOTNZTzdnaTNvclBTdXg5RDU1NFNrTXArU2F5Zzg0bFRjMzYyVXRtWUxwV25iMzRucXlHeDlLQlZUeTVPR1Y0bGpFMU93QytvVG5STStRTFJDbWVOeE1iUFpoUzQ3VCtlWnRERWhWQjl1c2szK0pNMkNvZ2Z3bzdBZ01CQUFHamNqQndNQjBHQTFVZERnUVdCQlNKYUVlTnVxOURmNlpmTjY4RmUrSTJ1MjJzc0RBTUJnTlZIUk1CQWY4RUFqQUFNQjhHQTFVZEl3UVlNQmFBRkRZZDZPS2RndElCR0xVeWF3N1hRd3VSV0VNNk1BNEdBMVVkRHdFQi93UUVBd0lIZ0RBUUJnb3Foa2lHOTJOa0JnVUJCQUlGQURBTkJna3Foa2lHOXcwQkFRVUZBQU9DQVFFQWVhSlYyVTUxcnhmY3FBQWU1QzIvZkVXOEtVbDRpTzRsTXV0YTdONlh6UDFwWkl6MU5ra0N0SUl3ZXlOajVVUllISytIalJLU1U5UkxndU5sMG5rZnhxT2JpTWNrd1J1ZEtTcTY5Tkluclp5Q0Q2NlI0Szc3bmI5bE1UQUJTU1lsc0t0OG9OdGxoZ1IvMWtqU1NSUWNIa3RzRGNTaVFHS01ka1NscDRBeVhmN3ZuSFBCZTR5Q3dZVjJQcFNOMDRrYm9pSjNwQmx4c0d3Vi9abEwyNk0ydWVZSEtZQ3VYaGRxRnd4VmdtNTJoM29lSk9PdC92WTRFY1FxN2VxSG02bTAzWjliN1BSellNMktHWEhEbU9Nazd2RHBlTVZsTERQU0dZejErVTNzRHhKemViU3BiYUptVDdpbXpVS2ZnZ0VZN3h4ZjRjemZIMHlqNXdOelNHVE92UT09IjsKCSJwdXJjaGFzZS1pbmZvIiA9ICJld29KSW05eWFXZHBibUZzTFhCMWNtTm9ZWE5sTFdSaGRHVXRjSE4wSWlBOUlDSXlNREUxTFRBM0xURTJJREF3T2pNMk9qTTVJRUZ0WlhKcFkyRXZURzl6WDBGdVoyVnNaWE1pT3dvSkluVnVhWEYxWlMxcFpHVnVkR2xtYVdWeUlpQTlJQ0psT1RrMk1qRXhOMk0yTkdJNU1UTm1ORFZpTW1Vd1lUZ3lZVGxtTXprME5XVTBNRGRqT1dKaUlqc0tDU0p2Y21sbmFXNWhiQzEwY21GdWMyRmpkR2x2YmkxcFpDSWdQU0FpTVRBd01EQXdNREUyTXpjM01EUTVPQ0k3Q2draVluWnljeUlnUFNBaU1TNHhJanNLQ1NKMGNtRnVjMkZqZEdsdmJpMXBaQ0lnUFNBaU1UQXdNREF3TURFMk16YzNNRFE1T0NJN0Nna2ljWFZoYm5ScGRIa2lJRDBnSWpFaU93b0pJbTl5YVdkcGJtRnNMWEIxY21Ob1lYTmxMV1JoZEdVdGJYTWlJRDBnSWpFME16Y3dNekl4T1Rrek9UTWlPd29KSW5WdWFYRjFaUzEyWlc1a2IzSXRhV1JsYm5ScFptbGxjaUlnUFNBaU1FUkVRVFZET0RZdE1FTkdNQzAwUWpnekxUaEVOa1V0TkVaR1JEQkJOa0ZEUXpjd0lqc0tDU0p3Y205a2RXTjBMV2xrSWlBOUlDSnNiM2xoYkhSNVh6SXdNQ0k3Q2draWFYUmxiUzFwWkNJZ1BTQWlPVGd4T0RjME56TTJJanNLQ1NKaWFXUWlJRDBnSW1OdmJTNWthWGRwY0M1emJHOTBjMk5zZFdJaU93b0pJbkIxY21Ob1lYTmxMV1JoZEdVdGJYTWlJRDBnSWpFME16Y3dNekl4T1Rrek9UTWlPd29KSW5CMWNtTm9ZWE5sTFdSaGRHVWlJRDBnSWpJd01UVXRNRGN0TVRZZ01EYzZNelk2TXprZ1JYUmpMMGROVkNJN0Nna2ljSFZ5WTJoaGMyVXRaR0YwWlMxd2MzUWlJRDBnSWpJd01UVXRNRGN0TVRZZ01EQTZNelk2TXprZ1FXMWxjbWxqWVM5TWIzTmZRVzVuWld4bGN5STdDZ2tpYjNKcFoybHVZV3d0Y0hWeVkyaGhjMlV0WkdGMFpTSWdQU0FpTWpBeE5TMHdOeTB4TmlBd056b3pOam96T1NCRmRHTXZSMDFVSWpzS2ZRPT0iOwoJImVudmlyb25tZW50IiA9ICJTYW5kYm94IjsKCSJwb2QiID0gIjEwMCI7Cgkic2lnbmluZy1zdGF0dXMiID0gIjAiOwp9\",\"productId\":\"";
        const string iOSReceiptEnd = "\"}";

        public void Initialize(BillingObserverBase observer)
        {
            _billingObserver = observer;
            // Creation is reported at once, before Initialize returns.
            _billingObserver.OnBillingCreated();
        }
        public void UpdateProductList(IList<string> products)
        {
            // The requested ids are ignored.
            _billingObserver.OnProductListReceived(new List<string>());
        }

        public void PurchaseProduct(string productId)
        {
			string receipt = FormatReceiptFor(productId);
            _billingObserver.OnPurchaseSucceded(productId, receipt);
        }

        private string FormatReceiptFor(string productId)
        {
            // The id is inserted verbatim between the two constants, so for productId coins_100
            // the result ends with ,"productId":"coins_100"}. Ids must not contain a quote or
            // backslash, since nothing escapes them and the JSON would no longer parse.
            return iOSReceiptBegin + productId + iOSReceiptEnd;
        }

        /// <summary>
        /// The billing response is ignored, and consumption succeeds for any id.
        /// </summary>
        public void ConsumeProduct(string productId, string purchaseBillingResponse)
        {
            _billingObserver.OnPurchaseConsumed(productId);
        }

        public IEnumerable<string> GetAllPackageNames()
        {
            return new List<string>();
        }
    }
}
