// Stand-in for the BrivoRix platform SDK's order info (part of its Unity scripts, beside SDKOrder.cs): the order an SDK check answers, and the products the game registers.
using System.Collections.Generic;
using LitJson;

namespace BrivoRix.Unity3d
{
    public class NtOrderInfo
    {
        public string orderId;
        public string productId;
        public string orderDesc;
        public string orderEtc;
        public int productCount = 1;
        public float productCurrentPrice;
        public OrderStatus orderStatus = OrderStatus.OS_PREPARING;

        class Product
        {
            public string desc;
            public float price;
            public int eRatio;
        }

        static readonly Dictionary<string, Product> products = new Dictionary<string, Product>();

        public static void regProduct(string productId, string productDesc, float price, int eRatio)
        {
            products[productId] = new Product { desc = productDesc, price = price, eRatio = eRatio };
        }

        public static bool hasProduct(string productId)
        {
            return products.ContainsKey(productId);
        }

        // Fills the description and price of a registered product.
        internal void fillProduct()
        {
            Product product;
            if (productId != null && products.TryGetValue(productId, out product))
            {
                orderDesc = product.desc;
                productCurrentPrice = product.price;
            }
        }

        public static NtOrderInfo FromJsonData(JsonData json)
        {
            var order = new NtOrderInfo();
            order.orderId = json.OptString("orderId", null);
            order.productId = json.OptString("productId", null);
            order.orderDesc = json.OptString("orderDesc", null);
            order.orderEtc = json.OptString("orderEtc", null);
            order.productCount = json.OptInt("productCount", 1);
            order.productCurrentPrice = json.Contains("productCurrentPrice") ? (float)json["productCurrentPrice"] : 0f;
            order.orderStatus = (OrderStatus)json.OptInt("orderStatus", (int)OrderStatus.OS_PREPARING);
            return order;
        }

        internal JsonData ToJsonData()
        {
            var json = new JsonData();
            json["orderId"] = orderId;
            json["productId"] = productId;
            json["orderDesc"] = orderDesc;
            json["orderEtc"] = orderEtc;
            json["productCount"] = productCount;
            json["productCurrentPrice"] = productCurrentPrice;
            json["orderStatus"] = (int)orderStatus;
            return json;
        }
    }
}
