// Stand-in for the vendor's buy-now content server (the shop): a minimal HTTP server on 127.0.0.1, on a
// port that is free at start. It answers BuyNowInterface's request with the XML BuyNowContent
// parses: the products that are not yet licensed, computed from the request's parameters. It
// never sends a licence key or a <custom> page, and nothing can be bought through it. It is also the
// program's proxy (Proxy), so a request for any other server, the activation server's among them,
// stays on this machine and is refused.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

namespace Stubs
{
    internal sealed class BuyNowShopServer : IDisposable
    {
        // id, name, original price, reduced price, allowTry, short description
        private static readonly string[][] ProductTable =
        {
            new[] { "1", "TormeraOne", "69.95", "49.95", "0", "All views in one program" },
            new[] { "2", "Tormera Tunebite", "29.95", "24.95", "1", "Converts audio and video" },
            new[] { "3", "Tormera Radiotracker", "29.95", "24.95", "1", "Records radio stations" },
            new[] { "8", "Tormera Mediaraptor", "29.95", "24.95", "1", "Finds and records music" },
        };

        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly string root;

        public BuyNowShopServer()
        {
            listener.Start();
            root = "http://127.0.0.1:" + ((IPEndPoint) listener.LocalEndpoint).Port;
            new Thread(Serve) { IsBackground = true, Name = "BuyNowShopServer" }.Start();
        }

        /// <summary>The value for BuyNowInterface.Proxy.</summary>
        public string ProxyUrl { get { return root; } }

        /// <summary>The value for BuyNowInterface.BuyNowBaseUrl.</summary>
        public string BuyNowBaseUrl { get { return root + "/buynow"; } }

        public void Dispose()
        {
            listener.Stop();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                using (client)
                {
                    try
                    {
                        Answer(client.GetStream());
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        /// <summary>Reads one HTTP request (request line and headers) and answers it.</summary>
        private void Answer(NetworkStream stream)
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string[] requestLine = (reader.ReadLine() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine()))
            {
            }
            string target = requestLine.Length > 1 ? requestLine[1] : "/";
            if (target.StartsWith(root + "/"))
                target = target.Substring(root.Length);
            else if (!target.StartsWith("/"))
            {
                // A proxied request for another server: refused.
                byte[] refused = Encoding.ASCII.GetBytes("HTTP/1.1 403 Forbidden\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                stream.Write(refused, 0, refused.Length);
                return;
            }
            int q = target.IndexOf('?');
            string path = q < 0 ? target : target.Substring(0, q);
            NameValueCollection query = HttpUtility.ParseQueryString(q < 0 ? "" : target.Substring(q));
            string status = "200 OK", type = "text/xml; charset=utf-8";
            byte[] body;
            if (path == "/buynow")
            {
                // The checksum covers the URL up to and including the last '&'.
                string url = root + target;
                int last = url.LastIndexOf('&');
                body = (last >= 0 && query["checksum"] == Md5Hex(url.Substring(0, last + 1))) ? Offer(query) : null;
            }
            else
            {
                // A product's shop page: nothing can be bought here.
                type = "text/html; charset=utf-8";
                body = Encoding.UTF8.GetBytes("<html><body>Stand-in shop: product " +
                    HttpUtility.HtmlEncode(query["product"]) + " cannot be bought here.</body></html>");
            }
            if (body == null)
            {
                status = "400 Bad Request";
                body = new byte[0];
            }
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type +
                "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
        }

        private static string Md5Hex(string text)
        {
            var sb = new StringBuilder();
            foreach (byte b in MD5.HashData(Encoding.UTF8.GetBytes(text)))
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        private byte[] Offer(NameValueCollection query)
        {
            string licensed = "," + (query["licensedproducts"] ?? "") + ",";
            var stream = new MemoryStream();
            using (XmlWriter w = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                w.WriteStartDocument();
                w.WriteStartElement("buynow");
                // No <reason>: the program shows its own restriction text for the feature.
                w.WriteStartElement("specialoffer");
                w.WriteStartElement("textblock");
                w.WriteAttributeString("headline", "Offer for view " + query["view"]);
                w.WriteString("Reduced prices when you buy today (feature " + query["restrictedFeature"] + ").");
                w.WriteFullEndElement();
                w.WriteEndElement();
                w.WriteStartElement("products");
                w.WriteAttributeString("subProductPopupText", "Single views");
                foreach (string[] p in ProductTable)
                {
                    if (licensed.Contains("," + p[0] + ","))
                    {
                        continue;
                    }
                    w.WriteStartElement("product");
                    w.WriteAttributeString("id", p[0]);
                    w.WriteAttributeString("regType", "1");
                    w.WriteAttributeString("name", p[1]);
                    w.WriteAttributeString("origPrice", p[2]);
                    w.WriteAttributeString("reducedPrice", p[3]);
                    w.WriteAttributeString("allowTry", p[4]);
                    w.WriteAttributeString("shopUrl", root + "/shop?product=" + p[0]);
                    w.WriteElementString("shortdesc", p[5]);
                    w.WriteElementString("middesc", p[1] + " " + query["version"]);
                    w.WriteElementString("longdesc", p[5] + ", full version.");
                    w.WriteElementString("furtherinfo", "Lang " + query["lang"] + ": " + p[1]);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndDocument();
            }
            return stream.ToArray();
        }
    }
}
