// Stand-in for the phone's Microsoft.Phone.Shell app lifecycle (PhoneApplicationService),
// which no registry serves: only the members the game calls.
using System;
using System.Collections.Generic;

namespace Microsoft.Phone.Shell
{
    public class ActivatedEventArgs : EventArgs
    {
        public bool IsApplicationInstancePreserved { get; set; }
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService
    {
        public static PhoneApplicationService Current { get; } = new PhoneApplicationService();

        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();

        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
    }
}
