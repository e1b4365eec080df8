using LCCore;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace WelvoLio
{
    public class LCCoreResponse
    {
        /// <summary>
        /// All members are static getters, so each read reflects LCCore's current state.
        /// </summary>
        [JsonProperty("ProductsLoaded")]
        public static int ProductsCount { get { return LCCore.ProductsCount; } }
        [JsonProperty("Platform")]
        public static string Platform { get { return LCCore.Platform; } }
        [JsonProperty("Products")]
        public static List<LCProducts> ProductsList 
        { 
            get { 
                // Only the dictionary values are returned, and the keys are dropped.
                return LCCore.products.Select(kvp => kvp.Value).ToList();
            } 
        }
    }
}
