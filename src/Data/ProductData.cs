/*
 * Copies a bank product's id, key and price from JSON values into string properties.
 */
using SimpleJson;
using System;

namespace Data
{
    public class ProductData
    {
        public ProductData(JSONNode data)
        {
            ProductId = data["pid"];
            ProductKey = data["pkk"];
            // Appends the currency with no space, so a "p" of 4.99 gives "4.99USD";
            // ProductPriceUsd keeps the bare value.
            ProductPrice = data["p"] + "USD";
            ProductPriceUsd = data["p"];
        }

        public String ProductId { get; private set; }

        public String ProductPrice { get; set; }

        public String ProductPriceUsd { get; private set; }

        public String ProductKey { get; private set; }

        public String ProductUserPrice { get; set; }

        public String ProductUserCurrency { get; set; }
    }
}
