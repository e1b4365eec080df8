/*
 * Exposes the loaded product count, platform name and product list under fixed JSON names, each
 * getter reading DorriDex afresh on every access.
 */
using static WelvoLio.DorriDex;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace WelvoLio
{
    public class LCCoreResponse
    {
        [JsonProperty("ProductsLoaded")]
        public static int ProductsCount { get { return DorriDex.ProductsCount; } }
        [JsonProperty("Platform")]
        public static string Platform { get { return DorriDex.Platform; } }
        [JsonProperty("Products")]
        public static List<LCProducts> ProductsList 
        { 
            get { 
                // Builds a new list on each read, holding the product values in the dictionary's
                // enumeration order.
                return DorriDex.products.Select(kvp => kvp.Value).ToList();
            } 
        }
    }
}
