using System.Collections.Generic;
using System.Xml.Serialization;

namespace WelvoLio.UiDefinitions
{
    /// <summary>
    ///     Base of a driver's UI definition: holds the tree (<see cref="Ui" />) and writes it as the XML the host renders.
    /// </summary>
    public abstract class baseUI
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(UiDefinitionRoot));

        private readonly List<string> _translationKeys = new List<string>();

        protected Layout mainlayout;

        protected baseUI()
        {
            Ui = new UiDefinitionRoot();
        }

        /// <summary>
        ///     The UI definition tree: tile, layouts, alerts.
        /// </summary>
        public UiDefinitionRoot Ui { get; }

        /// <summary>
        ///     The translation keys this UI uses, each once, in the order added.
        /// </summary>
        public IReadOnlyList<string> TranslationKeys => _translationKeys;

        /// <summary>
        ///     The UI definition as XML (UTF-8 declaration).
        /// </summary>
        public string GetXml()
        {
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);

            using (var writer = new StringWriterUtf8())
            {
                Serializer.Serialize(writer, Ui, namespaces);
                return writer.ToString();
            }
        }

        /// <summary>
        ///     Point the tile at a page: a tap on the tile opens the layout with this id.
        /// </summary>
        protected void SetTileNavigation(string pageId)
        {
            EnsureTile();
            if (pageId != null && pageId.StartsWith("#"))
                Ui.Tile.Navigation = pageId;
            else
                Ui.Tile.Navigation = "#" + pageId;
        }

        protected void Showhometile(bool show)
        {
            EnsureTile();
            Ui.Tile.Showinhomepage = show ? "true" : "false";
        }

        protected void Showroomtile(bool show)
        {
            EnsureTile();
            Ui.Tile.Showinroompage = show ? "true" : "false";
        }

        protected void addTranslation(string key)
        {
            if (string.IsNullOrEmpty(key) || _translationKeys.Contains(key))
                return;
            _translationKeys.Add(key);
        }

        private void EnsureTile()
        {
            if (Ui.Tile == null)
                Ui.Tile = new Tile();
        }
    }
}
