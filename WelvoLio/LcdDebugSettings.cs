/*
 * Holds three debug-output flags: a global switch and separate file and console switches. Each is
 * a plain read-write property that starts false, and nothing here combines them.
 */
namespace WelvoLio
{
    public class LcdDebugSettings
    {
        private bool _globalEnable;
        private bool _fileEnable;
        private bool _consoleEnable;

        public LcdDebugSettings()
        {
        }

        public bool GlobalEnable
        {
            get { return _globalEnable;  }
            set { _globalEnable = value; }
        }

        public bool FileEnable
        {
            get { return _fileEnable; }
            set { _fileEnable = value; }
        }

        public bool ConsoleEnable
        {
            get { return _consoleEnable; }
            set { _consoleEnable = value; }
        }
    }
}
