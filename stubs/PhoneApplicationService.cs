// Stand-in for the phone's Microsoft.Phone.Shell app lifecycle (PhoneApplicationService),
// which no registry serves: only the members the game calls, and the phone's part in it.
// Program raises Activated and Deactivated when the game window gains and loses focus, and State
// is kept in the user's isolated storage while the game is away, as the phone keeps it for an
// app it ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;
using Microsoft.Xna.Framework;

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
        private const string StateFile = "PhoneApplicationState";
        private static readonly DataContractSerializer serializer =
            new DataContractSerializer(typeof(Dictionary<string, object>), new[] { typeof(Vector2) });
        private bool instancePreserved = true;
        private bool activationMissed;
        private EventHandler<ActivatedEventArgs> activated;

        public static PhoneApplicationService Current { get; } = new PhoneApplicationService();

        public IDictionary<string, object> State { get; private set; } = new Dictionary<string, object>();

        /// <summary>
        /// The window gains focus before the game's Initialize listens, and the phone raises
        /// Activated only once the app listens: a missed activation reaches the first listener.
        /// </summary>
        public event EventHandler<ActivatedEventArgs> Activated
        {
            add { activated += value; if (activationMissed) Activate(); }
            remove { activated -= value; }
        }
        public event EventHandler<DeactivatedEventArgs> Deactivated;

        private PhoneApplicationService()
        {
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                if (storage.FileExists(StateFile))
                    using (IsolatedStorageFileStream stream = storage.OpenFile(StateFile, FileMode.Open, FileAccess.Read))
                    {
                        State = (Dictionary<string, object>)serializer.ReadObject(stream);
                        instancePreserved = false;
                    }
        }

        /// <summary>
        /// The game comes back: only the first time after State was read back from storage was the
        /// instance not preserved.
        /// </summary>
        public void Activate()
        {
            activationMissed = activated == null;
            if (activationMissed)
                return;
            activated(this, new ActivatedEventArgs { IsApplicationInstancePreserved = instancePreserved });
            instancePreserved = true;
        }

        /// <summary>
        /// The game is sent away: the app stores what it needs in State, which is then kept.
        /// </summary>
        public void Deactivate()
        {
            Deactivated?.Invoke(this, new DeactivatedEventArgs());
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                using (IsolatedStorageFileStream stream = storage.OpenFile(StateFile, FileMode.Create))
                    serializer.WriteObject(stream, State);
        }
    }
}
