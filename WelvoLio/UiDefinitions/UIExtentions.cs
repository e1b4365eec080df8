using System;

namespace WelvoLio.UiDefinitions
{
    public static class UIExtentions
    {
        /// <summary>
        ///     A new id for a UI element, unique within the process (and in practice everywhere).
        /// </summary>
        public static string genUniqueID()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
