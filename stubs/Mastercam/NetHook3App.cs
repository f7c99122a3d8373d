// Stand-in for the host's NET-Hook API (the CAD/CAM host is not here): the base class that the
// host instantiates for an add-in. The host calls Version first, then Run.
using Mastercam.App.Types;

namespace Mastercam.App
{
    public abstract class NetHook3App
    {
        public virtual int Version(int version)
        {
            return version;
        }

        public abstract MCamReturn Run(int param);
    }
}

namespace Mastercam.App.Types
{
    public enum MCamReturn
    {
        NoErrors,
        ErrorOccurred
    }
}
