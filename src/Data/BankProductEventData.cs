/*
 * Turns each element of the "bnk" array into a ProductData; when that array is absent the list
 * stays empty but is never null.
 */
using Server;
using SimpleJson;
using System.Collections.Generic;

namespace Data
{
    public class BankProductEventData
    {
        public readonly List<ProductData> Products;

        public BankProductEventData(SocketEventData data)
        {
            Products = new List<ProductData>();
            var productsArray = data.GetArray("bnk");
            if (productsArray == null) return;
            foreach (JSONNode item in productsArray)
            {
                Products.Add(new ProductData(item));
            }
        }
    }
}
