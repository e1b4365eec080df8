using System.Collections.Generic;

namespace WelvoLio
{
    /// <summary>
    /// One registered route of a driver web server: its full path and description.
    /// </summary>
    public class Link
    {
        internal Link(CwsServerHost server, string path, string name)
        {
            RootBranch = "/cws/" + server.BasePath.Trim('/') + "/" + path;
            Name = name;
        }

        public string RootBranch { get; }

        public string Name { get; }
    }

    /// <summary>
    /// The routes registered on the driver web servers.
    /// </summary>
    public class LinkCollection
    {
        private readonly object _sync = new object();
        private readonly List<Link> _links = new List<Link>();

        public List<Link> Links
        {
            get { lock (_sync) { return new List<Link>(_links); } }
        }

        public void AddLink(Link link)
        {
            lock (_sync) { _links.Add(link); }
        }
    }
}
