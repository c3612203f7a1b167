/*
 * Holds a descriptor that the static constructor sets to null, and an extension-registration
 * method that registers nothing.
 */
using Google.ProtocolBuffers;
using System.Diagnostics;

namespace ProtocolBuffers.Data
{
    [DebuggerNonUserCode]
    public static class AppFlyerProto
    {
        internal static readonly object Descriptor;

        static AppFlyerProto()
        {
            Descriptor = null;
        }

        public static void RegisterAllExtensions(ExtensionRegistry registry)
        {
        }
    }
}
