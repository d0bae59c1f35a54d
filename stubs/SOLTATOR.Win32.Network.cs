// Stand-in for the Windows network enumeration API of mpr.dll (WNetOpenEnum, WNetEnumResource,
// WNetCloseEnum) that SOLTATOR.Win32 wraps. These machines have no Windows network: every
// enumeration opens and then reports no more items, which is what this host has.
using System;
using System.Runtime.InteropServices;

namespace SOLTATOR.Win32
{
    public enum ResourceScope
    {
        RESOURCE_CONNECTED = 1,
        RESOURCE_GLOBALNET = 2,
        RESOURCE_REMEMBERED = 3,
    }

    public enum ResourceType
    {
        RESOURCETYPE_ANY = 0,
        RESOURCETYPE_DISK = 1,
        RESOURCETYPE_PRINT = 2,
    }

    public enum ResourceDisplayType
    {
        RESOURCEDISPLAYTYPE_GENERIC = 0,
        RESOURCEDISPLAYTYPE_DOMAIN = 1,
        RESOURCEDISPLAYTYPE_SERVER = 2,
        RESOURCEDISPLAYTYPE_SHARE = 3,
    }

    [Flags]
    public enum ResourceUsage
    {
        RESOURCEUSAGE_CONNECTABLE = 1,
        RESOURCEUSAGE_CONTAINER = 2,
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public class NETRESOURCE
    {
        public ResourceScope dwScope;
        public ResourceType dwType;
        public ResourceDisplayType dwDisplayType;
        public ResourceUsage dwUsage;
        public string lpLocalName;
        public string lpRemoteName;
        public string lpComment;
        public string lpProvider;
    }

    public static class NetworkAPI
    {
        public const int NO_ERROR = 0;
        public const int ERROR_NO_MORE_ITEMS = 259;

        /// <summary>
        /// Opens an enumeration of the resources in lpNetResource (null: the top of the network).
        /// </summary>
        public static int WNetOpenEnum(ResourceScope dwScope, ResourceType dwType, ResourceUsage dwUsage, NETRESOURCE lpNetResource, out IntPtr lphEnum)
        {
            lphEnum = new IntPtr(1);
            return NO_ERROR;
        }

        /// <summary>
        /// Writes up to lpcCount NETRESOURCE structures into lpBuffer and sets lpcCount to how
        /// many it wrote. No network here: nothing is written and the enumeration has ended.
        /// </summary>
        public static int WNetEnumResource(IntPtr hEnum, ref int lpcCount, IntPtr lpBuffer, ref int lpBufferSize)
        {
            lpcCount = 0;
            return ERROR_NO_MORE_ITEMS;
        }

        public static int WNetCloseEnum(IntPtr hEnum)
        {
            return NO_ERROR;
        }
    }
}
