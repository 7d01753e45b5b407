/*
 * Builds one product of the buy-now list from a product element. Identity, prices, registration
 * type and shop link come from attributes, and the description texts come from child elements.
 * CanTry combines the allowTry flag with the active view.
 */
namespace BelsaTra.License.BuyNow
{
    using System;
    using System.ComponentModel;
    using System.Xml;

    internal class BuyNowProduct
    {
        private TormeraProductId productId = TormeraProductId.Undefined;
        private bool allowTry = true;
        public string LongDesc { get; private set; }
        public string MidDesc { get; private set; }
        public string Name { get; private set; }
        public string OrigPrice { get; private set; }
        public string ReducedPrice { get; private set; }
        public int RegType { get; private set; }
        public string ShopUrl { get; private set; }
        public string ShortDesc { get; private set; }
        public string FurtherInfo { get; private set; }

        /// <summary>
        /// Called with a subtree reader, and Read moves onto the product element. Convert.ToInt32
        /// maps a missing id or regType to 0. Enum.ToObject accepts numbers with no named member.
        /// </summary>
        public static BuyNowProduct FromXml(XmlReader reader)
        {
            reader.Read();
            BuyNowProduct product = new BuyNowProduct();
            int productId = Convert.ToInt32(reader.GetAttribute("id"));
            product.productId = (TormeraProductId)Enum.ToObject(typeof(TormeraProductId), productId);
            product.RegType = Convert.ToInt32(reader.GetAttribute("regType"));
            product.Name = reader.GetAttribute("name");
            product.OrigPrice = reader.GetAttribute("origPrice");
            product.ReducedPrice = reader.GetAttribute("reducedPrice");
            // Trying is allowed unless the attribute is exactly "0", so a missing attribute allows
            // it.
            product.allowTry = reader.GetAttribute("allowTry") != "0";
            product.ShopUrl = reader.GetAttribute("shopUrl");
            // On the first pass the reader is still on the product element, which matches no name,
            // so Read steps into its children. Each known child is read whole and trimmed. The
            // loop ends at the first node that is not an element.
            while (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == "shortdesc")
                {
                    product.ShortDesc = reader.ReadElementContentAsString().Trim();
                    continue;
                }
                if (reader.Name == "middesc")
                {
                    product.MidDesc = reader.ReadElementContentAsString().Trim();
                    continue;
                }
                if (reader.Name == "longdesc")
                {
                    product.LongDesc = reader.ReadElementContentAsString().Trim();
                    continue;
                }
                if (reader.Name == "furtherinfo")
                {
                    product.FurtherInfo = reader.ReadElementContentAsString().Trim();
                    continue;
                }
                reader.Read();
            }
            return product;
        }

        public bool CanTry
        {
            get
            {
                // False when the product maps to the view that is already active, so the current
                // view is not offered as a trial.
                return (this.allowTry && (BuyNowConvert.ToTormeraView(this.productId) != BuyNowInterface.ActiveTormeraView));
            }
        }

        public bool HasFurtherProductInfo
        {
            get
            {
                return (this.FurtherInfo != null);
            }
        }

        public TormeraProductId ProductId
        {
            get
            {
                return this.productId;
            }
        }
    }
}
