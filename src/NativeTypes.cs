using System.Runtime.InteropServices;

// Native structures at their 32-bit sizes; Module reads and writes them through pointers only.

// Handle slots: the GCHandle value of a StrData, SetupProf or MainForm in the first four bytes.
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct StrDataHandle { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct SetupProfHandle { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct MainFormHandle { }

[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct _DCB { }
[StructLayout(LayoutKind.Sequential, Size = 20)] internal struct _COMMTIMEOUTS { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _s__ThrowInfo { }

namespace std {
    // std::string: allocator at 0, text inline (up to 15 chars) or buffer pointer at 4, size at 20, capacity at 24.
    [StructLayout(LayoutKind.Sequential, Size = 28)] internal struct basic_string { }
    // Pointer to the shared value: its table pointer, then its count of holders.
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct locale { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _Timevec { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _Lockit { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct y { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct allocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ao { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _String_base { }
}
