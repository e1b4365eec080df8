namespace WelvoLio
{
    /// <summary>
    /// Represents a key with a list of items.
    /// </summary>
    internal sealed class NamedList
    {
        #region Constructors

        /// <summary>
        /// Represents a key with a list of items.
        /// </summary>
        public NamedList(string key, string[] items)
        {
            this.Key = key;
            this.Items = items;
        }

        #endregion Constructors

        #region Fields

        public string Key;

        public string[] Items;

        #endregion Fields
    }
}
