using System;
using System.Collections.Generic;

namespace VELRAZO
{
    /// <summary>
    /// The latest activity messages of the selected area, shown as driver properties
    /// (<see cref="UITags.ArmMessageLine"/> 1 = newest, up to <see cref="Count"/>).
    /// </summary>
    public class ArmMessages
    {
        private readonly ZALNONEX _driver;

        private readonly List<string> _messages = new List<string>();

        private readonly object _lock = new object();

        public ArmMessages(ZALNONEX driver, int count)
        {
            _driver = driver;

            Count = Math.Max(0, count);
        }

        /// <summary>
        /// Number of message lines kept and shown.
        /// </summary>
        public int Count { get; }

        /// <summary>
        /// Adds an activity message as the newest line, dropping the oldest beyond <see cref="Count"/>.
        /// </summary>
        public void AddUpdateFields(object message)
        {
            lock (_lock)
            {
                _messages.Insert(0, message?.ToString() ?? string.Empty);

                if (_messages.Count > Count)
                {
                    _messages.RemoveRange(Count, _messages.Count - Count);
                }

                Show(true);
            }
        }

        /// <summary>
        /// Forgets the messages and hides the message lines.
        /// </summary>
        public void Hide()
        {
            lock (_lock)
            {
                _messages.Clear();

                Show(false);
            }
        }

        private void Show(bool visible)
        {
            for (int i = 0; i < Count; i++)
            {
                _driver.SetValueToProperty(UITags.ArmMessageLine(i + 1), i < _messages.Count ? _messages[i] : string.Empty);
            }

            _driver.SetValueToProperty(UITags.VIS_ARM_MESSAGES, visible);

            _driver.ModuleCommit();
        }
    }
}
