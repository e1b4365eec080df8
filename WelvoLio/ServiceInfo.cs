namespace WelvoLio
{
    /// <summary>
    /// Holds an id, a title, a description and a note of a service.
    /// </summary>
    internal sealed class ServiceInfo
    {
        #region Fields

        /// <summary>
        /// The id of the service.
        /// </summary>
        private int id;

        /// <summary>
        /// The title of the service.
        /// </summary>
        private string title;

        /// <summary>
        /// The description of the service.
        /// </summary>
        private string description;

        /// <summary>
        /// A note on the service.
        /// </summary>
        private string note;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceInfo"/> class.
        /// </summary>
        public ServiceInfo()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <returns>The id.</returns>
        public int GetId() => this.id;

        /// <summary>
        /// Sets the id.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetId(int value)
        {
            this.id = value;
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <returns>The title.</returns>
        public string GetTitle() => this.title;

        /// <summary>
        /// Sets the title.
        /// </summary>
        /// <param name="value">The new title.</param>
        public void SetTitle(string value)
        {
            this.title = value;
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <returns>The description.</returns>
        public string GetDescription() => this.description;

        /// <summary>
        /// Sets the description.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetDescription(string value)
        {
            this.description = value;
        }

        /// <summary>
        /// Gets the note.
        /// </summary>
        /// <returns>The note.</returns>
        public string GetNote() => this.note;

        /// <summary>
        /// Sets the note.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetNote(string value)
        {
            this.note = value;
        }

        #endregion Methods
    }
}
