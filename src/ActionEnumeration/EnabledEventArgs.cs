/*
 * Event arguments that carry a single settable boolean Enabled flag to handlers.
 */
using System;

namespace ActionEnumeration {
    internal sealed class EnabledEventArgs : EventArgs {
        public bool Enabled { get; set; }
    }
}
