/*
 * Holds the content of a buy-now dialog and exposes it through read-only properties for data
 * binding. ParseXML fills it from an XML string whose root is buynow, handing each known section
 * to a private parser. Those parsers fill the shared fields: reason and special-offer texts, the
 * product list, the redirect page and its size, and the dialog id. For display the product list is
 * split: with more than three products the first becomes the main product and the rest sub
 * products, otherwise all are main products.
 */
namespace BelsaTra.License.BuyNow
{
    using System;
    using System.Drawing;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    internal class BuyNowContent
    {
        private System.Uri webPageRedirectUri = null;
        private Size webPageSize = new Size();
        private string buyNowReasonCaption;
        private string buyNowReasonText;
        private string specialOfferCaption = null;
        private string specialOfferText = null;
        private string specialOfferImageUrl = null;
        private int specialOfferImageHeight = 0;
        private System.Collections.Generic.List<BuyNowProduct> products = null;

        public BuyNowContent()
        {
            // These are resource defaults. Parsing a reason element always replaces the caption
            // with its headline attribute, which is null when that attribute is absent.
            this.buyNowReasonCaption = global::BuyNow.Properties.Resources.BuyNow_DefaultReasonCaption;
            this.SubProductPopupText = global::BuyNow.Properties.Resources.BuyNow_DefaultSubProductPopupText;
            this.products = new System.Collections.Generic.List<BuyNowProduct>();
        }

        public string BuyNowReasonCaption
        {
            get
            {
                return this.buyNowReasonCaption;
            }
        }

        public string BuyNowReasonText
        {
            get
            {
                return this.buyNowReasonText;
            }
            set
            {
                this.buyNowReasonText = value;
            }
        }

        public string DialogId { get; private set; }

        /// <summary>
        /// Uses the same more-than-three threshold as MainProducts and SubProducts, so the three
        /// properties always agree.
        /// </summary>
        public bool HasSubProducts
        {
            get
            {
                return (this.products.Count > 3);
            }
        }

        /// <summary>
        /// True when an image URL was parsed, even if caption and text are present. Also true when
        /// neither caption nor text was parsed.
        /// </summary>
        public bool HideSpecialOfferText
        {
            get
            {
                return (this.specialOfferImageUrl != null || (this.SpecialOfferCaption == null && this.SpecialOfferText == null));
            }
        }

        public string ErrorCode { get; set; }

        public bool IsProductListEmpty
        {
            get
            {
                return (this.products.Count == 0);
            }
        }

        /// <summary>
        /// With five products this returns a new one-item list holding the first. With three or
        /// fewer it returns the backing list itself.
        /// </summary>
        public System.Collections.Generic.List<BuyNowProduct> MainProducts
        {
            get
            {
                if (this.products.Count > 3)
                {
                    return this.products.GetRange(0, 1);
                }
                return this.products;
            }
        }

        public System.Collections.Generic.List<BuyNowProduct> Products
        {
            get
            {
                return this.products;
            }
        }

        public string SpecialOfferCaption
        {
            get
            {
                return this.specialOfferCaption;
            }
        }

        public int SpecialOfferImageHeight
        {
            get
            {
                return this.specialOfferImageHeight;
            }
        }

        /// <summary>
        /// Builds a new BitmapImage from the stored URL on every read. Returns null when no image
        /// element was parsed.
        /// </summary>
        public System.Windows.Media.ImageSource SpecialOfferImage
        {
            get
            {
                if (this.specialOfferImageUrl != null)
                {
                    return new BitmapImage(new System.Uri(this.specialOfferImageUrl));
                }
                return null;
            }
        }

        public string SpecialOfferText
        {
            get
            {
                return this.specialOfferText;
            }
        }

        public string SubProductPopupText { get; private set; }

        /// <summary>
        /// With five products this returns the last four as a new list. With three or fewer it
        /// returns null, not an empty list.
        /// </summary>
        public System.Collections.Generic.List<BuyNowProduct> SubProducts
        {
            get
            {
                if (this.products.Count > 3)
                {
                    return this.products.GetRange(1, this.products.Count - 1);
                }
                return null;
            }
        }

        public Size WebPageSize
        {
            get
            {
                return this.webPageSize;
            }
        }

        public System.Uri WebPageRedirectUri
        {
            get
            {
                return this.webPageRedirectUri;
            }
        }

        /// <summary>
        /// Gets a subtree reader, and Read moves onto the custom element so its attributes can be
        /// read. A size of "800x600" gives width 800 and height 600. Without digits on both sides
        /// of an x the groups are empty, and Convert.ToInt32 throws.
        /// </summary>
        private void ParseXmlCustom(System.Xml.XmlReader reader)
        {
            reader.Read();
            this.webPageRedirectUri = new System.Uri(reader.GetAttribute("src"));
            string attribute = reader.GetAttribute("size");
            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(attribute, @"(?<width>\d+)x(?<height>\d+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // webPageSize is a struct field, so Width and Height are set in place. The WebPageSize
            // getter hands out a copy.
            this.webPageSize.Width = System.Convert.ToInt32(match.Groups["width"].Value);
            this.webPageSize.Height = System.Convert.ToInt32(match.Groups["height"].Value);
        }

        private void ParseXmlDialogInfo(System.Xml.XmlReader reader)
        {
            reader.Read();
            this.DialogId = reader.GetAttribute("dialogId");
        }

        private void ParseXmlProducts(System.Xml.XmlReader reader)
        {
            // The popup text sits on the products start tag, so it is read before ReadStartElement
            // moves inside. A missing attribute keeps the default.
            reader.Read();
            this.SubProductPopupText = reader.GetAttribute("subProductPopupText") ?? this.SubProductPopupText;
            reader.ReadStartElement("products");
            while (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.Name == "product")
                {
                    // Each product gets its own subtree reader, so FromXml stops at that product's
                    // end. Once the subtree reader is disposed, the outer reader rests on the
                    // product end tag, which ReadEndElement consumes.
                    using (System.Xml.XmlReader reader2 = reader.ReadSubtree())
                    {
                        BuyNowProduct item = BuyNowProduct.FromXml(reader2);
                        this.products.Add(item);
                    }
                    reader.ReadEndElement();
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Only products are cleared first. Other fields keep earlier values unless the new XML
        /// sets them. Nothing is parsed unless the first node is an XML declaration.
        /// </summary>
        public void ParseXML(string xml)
        {
            this.products.Clear();
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            settings.CheckCharacters = true;
            System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml), settings);
            if (reader.Read() && (reader.NodeType == System.Xml.XmlNodeType.XmlDeclaration))
            {
                // Unknown elements are skipped whole. The loop ends at the first non-element node,
                // normally the buynow end tag.
                reader.ReadStartElement("buynow");
                while (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    if (reader.Name == "reason")
                    {
                        reader.ReadStartElement("reason");
                        this.ParseXmlTextBlock(reader, out this.buyNowReasonCaption, out this.buyNowReasonText);
                        reader.ReadEndElement();
                        continue;
                    }
                    if (reader.Name == "specialoffer")
                    {
                        this.ParseXmlSpecialOffer(reader.ReadSubtree());
                        reader.ReadEndElement();
                        continue;
                    }
                    if (reader.Name == "products")
                    {
                        this.ParseXmlProducts(reader.ReadSubtree());
                        reader.ReadEndElement();
                        continue;
                    }
                    if (reader.Name == "custom")
                    {
                        // The custom and dialoginfo parsers read only the start tag through the
                        // subtree. Skip on the outer reader then moves past the whole element.
                        this.ParseXmlCustom(reader.ReadSubtree());
                        reader.Skip();
                        continue;
                    }
                    if (reader.Name == "dialoginfo")
                    {
                        this.ParseXmlDialogInfo(reader.ReadSubtree());
                        reader.Skip();
                        continue;
                    }
                    reader.Skip();
                }
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Entered with a fresh subtree reader, so ReadStartElement first moves to the specialoffer
        /// tag and then inside it. The image height is 0 when absent, because Convert.ToInt32 maps
        /// null to 0.
        /// </summary>
        private void ParseXmlSpecialOffer(System.Xml.XmlReader reader)
        {
            reader.ReadStartElement("specialoffer");
            while (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.Name == "image")
                {
                    this.specialOfferImageUrl = reader.GetAttribute("url");
                    this.specialOfferImageHeight = System.Convert.ToInt32(reader.GetAttribute("height"));
                    reader.ReadStartElement("image");
                }
                else if (reader.Name == "textblock")
                {
                    this.ParseXmlTextBlock(reader, out this.specialOfferCaption, out this.specialOfferText);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// The headline must be read before ReadStartElement moves off the textblock start tag. The
        /// content is trimmed.
        /// </summary>
        private void ParseXmlTextBlock(System.Xml.XmlReader reader, out string headline, out string text)
        {
            headline = reader.GetAttribute("headline");
            reader.ReadStartElement("textblock");
            text = reader.ReadContentAsString().Trim();
            reader.ReadEndElement();
        }
    }
}
