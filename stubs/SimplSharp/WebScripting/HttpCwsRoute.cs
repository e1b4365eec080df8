// Stand-in for the controller SDK's web server route (Crestron.SimplSharp.WebScripting.HttpCwsRoute): a path
// template below the server's root, whose {name} segments take any one path segment, and the handler that
// serves it. The empty template "" is the server's root.
using System;
using System.Collections.Generic;

namespace Crestron.SimplSharp.WebScripting
{
    public class HttpCwsRoute
    {
        private readonly string[] segments;

        public HttpCwsRoute(string path)
        {
            Template = (path ?? string.Empty).Trim('/');
            segments = Template.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public IHttpCwsHandler RouteHandler { get; set; }

        internal string Template { get; }

        /// <summary>
        /// How many segments are fixed text; the server prefers the route with more of them.
        /// </summary>
        internal int LiteralCount
        {
            get
            {
                int count = 0;
                foreach (string segment in segments)
                {
                    if (!IsParameter(segment))
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        /// <summary>
        /// Matches the request's path segments below the server root; on success gives the {name} values.
        /// </summary>
        internal bool TryMatch(IReadOnlyList<string> requestSegments, out HttpCwsRouteData routeData)
        {
            routeData = null;
            if (requestSegments.Count != segments.Length)
            {
                return false;
            }

            HttpCwsRouteData data = new HttpCwsRouteData();
            for (int i = 0; i < segments.Length; i++)
            {
                if (IsParameter(segments[i]))
                {
                    data.Values[segments[i].Substring(1, segments[i].Length - 2)] = requestSegments[i];
                }
                else if (!string.Equals(segments[i], requestSegments[i], StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            routeData = data;
            return true;
        }

        private static bool IsParameter(string segment)
        {
            return segment.Length > 2 && segment[0] == '{' && segment[segment.Length - 1] == '}';
        }
    }
}
