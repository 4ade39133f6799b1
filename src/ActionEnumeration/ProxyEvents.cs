// Stand-in for the proxy-authentication events of the maker's case-file server client: that client raises them
// when a web proxy asks for credentials on the way to the server. The server cannot be had (see
// Tordaza/BowTieXP/BowTieServer/BowTieServerCaseFileExchange.cs): no request is ever made, so these events are
// never raised; ProxyAuthHandler subscribes to them as it would to the real client.
using System;
using System.Net;

namespace ActionEnumeration
{
    internal sealed class ProxyEvents
    {
        public delegate void AuthRequestHandler(object sender, ProxyAuthRequestArgs e);
        public delegate void AuthClosedHandler(object sender, ProxyAuthClosedArgs e);

        private static readonly ProxyEvents instance = new ProxyEvents();

        public static ProxyEvents Instance { get { return instance; } }

        /// <summary>A proxy asks for credentials; a handler fills Request.ProxyCredentials or sets Cancel.</summary>
        public event AuthRequestHandler AuthRequested;
        /// <summary>The proxy no longer waits for credentials.</summary>
        public event AuthClosedHandler AuthClosed;

        /// <summary>The request that met the proxy: the credentials to send it.</summary>
        public sealed class ProxyRequest
        {
            private readonly NetworkCredential proxyCredentials = new NetworkCredential();
            public NetworkCredential ProxyCredentials { get { return proxyCredentials; } }
        }

        public sealed class ProxyAuthRequestArgs : EventArgs
        {
            private readonly ProxyRequest request = new ProxyRequest();

            public ProxyRequest Request { get { return request; } }
            public string Message { get; set; }
            public string ProxyName { get; set; }
            /// <summary>True when earlier credentials were refused.</summary>
            public bool IsRetry { get; set; }
            public bool Cancel { get; set; }
        }

        public sealed class ProxyAuthClosedArgs : EventArgs
        {
        }
    }
}
