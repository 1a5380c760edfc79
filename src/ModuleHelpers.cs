/*
 * Groups Win32 and C runtime imports with static helpers for the rest of the program. The imports
 * cover serial-port I/O, key state and native memory, string and exception routines. GCHandle
 * helpers store a managed object reference in the first 4 bytes of a native handle struct and read
 * it back; each handle goes through Alloc, Set, any number of Get or FromHandle calls, then Free.
 * Other helpers read a native std string's fields at fixed offsets and convert between 8-bit and
 * 16-bit text. The rest parse hex, format numbers, do calendar and weekday arithmetic in minutes,
 * filter key presses and draw lines. No fields are shared between them.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using FIRMWARE.netC.RAM;
using FIRMWARE.netC.window;
using FIRMWARE.Properties;
using System.Diagnostics;
using FIRMWARE;
using FIRMWARE.netC.RAM.TEMP;
using FIRMWARE.netC.RAM.TRANS;
using FIRMWARE.netC;
using System.Globalization;
using System.CodeDom.Compiler;
using System.Security;

static partial class Module {
        /// <summary>
        /// Handles in these serial-port and event signatures are declared as Int32, so every handle
        /// passes through them as a 32-bit value.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static public unsafe extern Int32 CreateEvent(void *lpEventAttributes,
          Int32 bManualReset, Int32 bInitialState, void *lpName);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static public unsafe extern Int32 SetCommState(Int32 hFile,
          _DCB* lpDCB);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static public unsafe extern Int32 GetCommState(Int32 hFile,
          _DCB* lpDCB);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static public unsafe extern Int32 SetCommTimeouts(Int32 hFile,
          _COMMTIMEOUTS* lpCommTimeouts);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static public unsafe extern Int32 GetCommTimeouts(Int32 hFile,
          _COMMTIMEOUTS* lpCommTimeouts);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static public extern Int32 SetupComm(Int32 hFile,
          UInt32 dwInQueue, UInt32 dwOutQueue);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static public unsafe extern Int32 CreateFile(string lpFileName,
          UInt32 dwDesiredAccess, UInt32 dwShareMode, void *lpSecurityAttributes,
          UInt32 dwCreationDisposition, UInt32 dwFlagsAndAttributes,
          Int32 hTemplateFile);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static public unsafe extern Int32 GetOverlappedResult(Int32 hFile,
          void *lpOverlapped, void *lpNumberOfBytesTransferred, Int32 bWait);
        /// <summary>
        /// Win32 reads nCount handles from consecutive ints starting at lpHandles, so the argument
        /// must be the first element of an int array holding at least nCount handles.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static public extern UInt32 WaitForMultipleObjects(UInt32 nCount,
          ref int lpHandles, Int32 fWaitAll, UInt32 dwMilliseconds);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static public unsafe extern Int32 WriteFile(Int32 hFile,
          void *lpBuffer, UInt32 nNumberOfBytesToWrite,
          void *lpNumberOfBytesWritten, void *lpOverlapped);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static public unsafe extern Int32 ClearCommError(Int32 hFile,
          void *lpErrors, void *lpStat);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static public unsafe extern Int32 ReadFile(Int32 hFile,
          void *lpBuffer, UInt32 nNumberOfBytesToRead,
          void *lpNumberOfBytesRead, void *lpOverlapped);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static public extern Int32 ResetEvent(Int32 hEvent);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static public extern Int32 CloseHandle(Int32 hObject);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static public extern Int32 PurgeComm(Int32 hFile, UInt32 dwFlags);
        /// <summary>
        /// These runtime entries take raw pointers, so callers need unsafe code and must pass
        /// memory that stays at a fixed address for the duration of the call.
        /// </summary>
        [DllImport("MSVCR80.DLL", CallingConvention = CallingConvention.Cdecl, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern unsafe Int32 strcmp(sbyte* p0, sbyte* p1);
        [DllImport("MSVCR80.DLL", CallingConvention = CallingConvention.Cdecl, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern unsafe Int32 memcmp(void* p0, void* p1, uint p2);
        /// <summary>
        /// The high bit of the result is set while the key is down; zGetAsyncKeyState passes it
        /// through and InputKeyCheck tests that bit.
        /// </summary>
        [DllImport("USER32.DLL", CallingConvention = CallingConvention.Winapi, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern Int16 GetAsyncKeyState(Int32 p0);
        [DllImport("MSVCR80.DLL", CallingConvention = CallingConvention.Cdecl, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern void np();
        [DllImport("MSVCR80.DLL", CallingConvention = CallingConvention.Cdecl, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern void nq();
        [DllImport("MSVCR80.DLL", CallingConvention = CallingConvention.Cdecl, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern void nr();
        [DllImport("MSVCR80.DLL", CallingConvention = CallingConvention.Cdecl, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern unsafe UInt32 strlen(sbyte* p0);
        /// <summary>
        /// memmove copies p2 bytes correctly even when the ranges overlap and returns the
        /// destination, which MoveChars passes back to its caller.
        /// </summary>
        [DllImport("MSVCR80.DLL", CallingConvention = CallingConvention.Cdecl, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern unsafe void* memmove(void* p0, void* p1, uint p2);
        [DllImport("MSVCP80.DLL", CallingConvention = CallingConvention.ThisCall, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern unsafe void ns(std._Lockit* p0);
        [DllImport("MSVCP80.DLL", CallingConvention = CallingConvention.ThisCall, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern unsafe std._Lockit* nt(std._Lockit* p0, int p1);
        [DllImport("MSVCR80.DLL", CallingConvention = CallingConvention.Cdecl, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern unsafe void delete(void* p0);
        [DllImport("MSVCR80.DLL", CallingConvention = CallingConvention.Cdecl, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern unsafe void* @new(uint p0);
        [DllImport("MSVCP80.DLL", CallingConvention = CallingConvention.ThisCall, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern unsafe void nu(std._String_base* p0);
        [DllImport("MSVCR80.DLL", CallingConvention = CallingConvention.Cdecl, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);
        [DllImport("MSVCR80.DLL", CallingConvention = CallingConvention.Cdecl, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);
        [DllImport("MSVCR80.DLL", CallingConvention = CallingConvention.Cdecl, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);
        [DllImport("MSVCR80.DLL", CallingConvention = CallingConvention.Cdecl, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern int __CxxQueryExceptionSize();
        [DllImport("MSVCR80.DLL", CallingConvention = CallingConvention.Cdecl, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern unsafe int __CxxDetectRethrow(void* p0);
        [DllImport("MSVCR80.DLL", CallingConvention = CallingConvention.Cdecl, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern unsafe int __CxxExceptionFilter(void* p0,
          void* p1, int p2, void* p3);
        [DllImport("MSVCP80.DLL", CallingConvention = CallingConvention.ThisCall, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern unsafe void nv(std._String_base* p0);
        [DllImport("MSVCR80.DLL", CallingConvention = CallingConvention.Cdecl, PreserveSig = true), SuppressUnmanagedCodeSecurity()]
        static public extern UInt32 _WinMainCRTStartup();

        // Convert C interface ptr to C# Class reference
        unsafe static public StrData StrDataFromHandle(StrDataHandle* e) {
                // The first 4 bytes of the native struct hold a GCHandle value stored as a 32-bit
                // int; it is widened back to an IntPtr and converted to a GCHandle to reach the
                // object. The cast returns null if no target has been set yet.
                IntPtr h3;
                GCHandle h4;
                h3 = new IntPtr(*(Int32*)e);
                h4 = (GCHandle) h3;
                return (StrData)h4.Target;
        }
        /// <summary>
        /// Same lookup as StrDataFromHandle, for a SetupProf target; GetSetupProf gives the same
        /// result.
        /// </summary>
        unsafe static public SetupProf SetupProfFromHandle(SetupProfHandle* e) {
                IntPtr h3;
                GCHandle h4;
                h3 = new IntPtr(*(Int32*)e);
                h4 = (GCHandle) h3;
                return (SetupProf)h4.Target;
        }
        /// <summary>
        /// Same lookup as StrDataFromHandle, for a MainForm target; GetMainForm gives the same
        /// result.
        /// </summary>
        unsafe static public MainForm MainFormFromHandle(MainFormHandle* e) {
                IntPtr h3;
                GCHandle h4;
                h3 = new IntPtr(*(Int32*)e);
                h4 = (GCHandle) h3;
                return (MainForm)h4.Target;
        }

        // Convert C# Class reference to C interface ptr
        unsafe static public SetupProfHandle* AllocSetupProfHandle(SetupProfHandle* e) {
                // Alloc(null) creates a handle with no target, so GetSetupProf returns null until
                // SetSetupProf attaches an object. Each Alloc needs a matching
                // FreeSetupProfHandle, or the handle stays allocated.
                GCHandle h1 = GCHandle.Alloc(null);
                IntPtr h3 = (IntPtr)h1;
                *(UInt32*)e = (UInt32)h3.ToInt32();
                return e;
        }
        /// <summary>
        /// Releases the handle and then zeroes the slot, so the struct no longer carries the
        /// released handle's value.
        /// </summary>
        unsafe static public void FreeSetupProfHandle(SetupProfHandle* e) {
                GCHandle h1;
                IntPtr h3;
                h3 = new IntPtr(*(Int32*)e);
                h1 = (GCHandle) h3;
                h1.Free();
                *(UInt32*)e = 0;
        }
        /// <summary>
        /// Replaces the target of the existing handle without changing the slot value, so every
        /// struct holding the same slot value sees the new object.
        /// </summary>
        unsafe static public SetupProfHandle* SetSetupProf(SetupProfHandle* e, SetupProf t) {
                IntPtr h3;
                GCHandle h4;
                h3 = new IntPtr(*(Int32*)e);
                h4 = (GCHandle) h3;
                h4.Target = t;
                return e;
        }
        unsafe static public SetupProf GetSetupProf(SetupProfHandle* e) {
                IntPtr h3;
                GCHandle h4;
                h3 = new IntPtr(*(Int32*)e);
                h4 = (GCHandle) h3;
                return (SetupProf)h4.Target;
        }
        /// <summary>
        /// Same allocation pattern as AllocSetupProfHandle, for StrData; pair it with
        /// FreeStrDataHandle.
        /// </summary>
        unsafe static public StrDataHandle* AllocStrDataHandle(StrDataHandle* e) {
                GCHandle h1 = GCHandle.Alloc(null);
                IntPtr h3 = (IntPtr)h1;
                *(UInt32*)e = (UInt32)h3.ToInt32();
                return e;
        }
        unsafe static public void FreeStrDataHandle(StrDataHandle* e) {
                GCHandle h1;
                IntPtr h3;
                h3 = new IntPtr(*(Int32*)e);
                h1 = (GCHandle) h3;
                h1.Free();
                *(UInt32*)e = 0;
        }
        /// <summary>
        /// Replaces the StrData target in place; the slot value is unchanged.
        /// </summary>
        unsafe static public StrDataHandle* SetStrData(StrDataHandle* e, StrData t) {
                IntPtr h3;
                GCHandle h4;
                h3 = new IntPtr(*(Int32*)e);
                h4 = (GCHandle) h3;
                h4.Target = t;
                return e;
        }
        unsafe static public StrData GetStrData(StrDataHandle* e) {
                IntPtr h3;
                GCHandle h4;
                h3 = new IntPtr(*(Int32*)e);
                h4 = (GCHandle) h3;
                return (StrData)h4.Target;
        }
        /// <summary>
        /// Same allocation pattern as AllocSetupProfHandle, for MainForm; pair it with
        /// FreeMainFormHandle.
        /// </summary>
        unsafe static public MainFormHandle* AllocMainFormHandle(MainFormHandle* e) {
                GCHandle h1 = GCHandle.Alloc(null);
                IntPtr h3 = (IntPtr)h1;
                *(UInt32*)e = (UInt32)h3.ToInt32();
                return e;
        }
        unsafe static public void FreeMainFormHandle(MainFormHandle* e) {
                GCHandle h1;
                IntPtr h3;
                h3 = new IntPtr(*(Int32*)e);
                h1 = (GCHandle) h3;
                h1.Free();
                *(UInt32*)e = 0;
        }
        /// <summary>
        /// Replaces the MainForm target in place; the slot value is unchanged.
        /// </summary>
        unsafe static public MainFormHandle* SetMainForm(MainFormHandle* e, MainForm t) {
                IntPtr h3;
                GCHandle h4;
                h3 = new IntPtr(*(Int32*)e);
                h4 = (GCHandle) h3;
                h4.Target = t;
                return e;
        }
        unsafe static public MainForm GetMainForm(MainFormHandle* e) {
                IntPtr h3;
                GCHandle h4;
                h3 = new IntPtr(*(Int32*)e);
                h4 = (GCHandle) h3;
                return (MainForm)h4.Target;
        }

unsafe static public void AssignChar(sbyte* _Left, sbyte* _Right) {
	*_Left = *_Right;
}

/// <summary>
/// Copies _Count bytes and returns _First1.
/// </summary>
unsafe static public sbyte* MoveChars(sbyte* _First1, sbyte* _First2, UInt32 _Count) {
    return (sbyte*)Module.memmove(_First1, _First2, _Count);
}

unsafe static public std.y* CopyConstruct(std.y* e, std.y* _Right) {
	return e;
}

/// <summary>
/// Copies the first 32-bit word into e and zeroes it in _Right, so only the destination keeps that
/// value afterwards. AssignTimevec below does the same.
/// </summary>
unsafe static public std._Timevec* MoveTimevec(std._Timevec* e, std._Timevec* _Right) {
	*(UInt32*)e = *(UInt32*)_Right;
	*(UInt32*)_Right = 0;
	return e;
}

unsafe static public std._Timevec* AssignTimevec(std._Timevec* e, std._Timevec* _Right) {
	*(UInt32*)e = *(UInt32*)_Right;
	*(UInt32*)_Right = 0;
	return e;
}

/// <summary>
/// Both structs end up sharing the same word, so the copy is counted by passing it to
/// IncrementLocaleRefCount.
/// </summary>
unsafe static public std.locale* CopyLocale(std.locale* e, std.locale* _Right) {
	UInt32 p0 = *(UInt32*)_Right;
	*(UInt32*)e = p0;
	Module.IncrementLocaleRefCount((Int32)p0);
	return e;
}

/// <summary>
/// In this string layout, int 5 (byte offset 20) is the size and int 6 (offset 24) is the capacity.
/// The bytes from offset 4 are either inline characters or a heap pointer. Capacity 15, size 0 and
/// a zero first byte make e a valid empty inline string before AssignString copies _Right from
/// position 0 with count uint.MaxValue.
/// </summary>
unsafe static public std.basic_string* CopyString(std.basic_string* e, std.basic_string* _Right) {
	*((Int32*)e + 6) = 15;
	*((Int32*)e + 5) = 0;
	*((byte*)e + 4) = 0;
	AssignString(e, _Right, 0u, uint.MaxValue);
	return e;
}

/// <summary>
/// Reads the size word at byte offset 20.
/// </summary>
unsafe static public uint StringSize(std.basic_string* e) {
    return (uint)*((Int32*)e + 5);
}

unsafe static public sbyte* StringData(std.basic_string* e) {
	IntPtr p4;
	// A capacity of 16 or more means the text lives elsewhere and offset 4 holds its pointer.
	// Below that, for example capacity 15, the characters sit inline starting at offset 4.
	if (16u <= (uint)*((Int32*)e + 6)) {
		p4 = (IntPtr)(*((Int32*)e + 1));
	} else {
		p4 = (IntPtr)((byte*)e + 4);
	}
	return (sbyte*)(p4.ToPointer());
}

unsafe static public std.ao* ConstructFromAllocator(std.ao* e, std.allocator* _Al) {
	return e;
}

unsafe static public std.allocator* CopyAllocator(std.allocator* e, std.allocator* _Right) {
	return e;
}

/// <summary>
/// Uses the same inline-or-pointer choice as StringData.
/// </summary>
unsafe static public sbyte* StringCStr(std.basic_string* e) {
	IntPtr p5;
	if (16u <= (uint)*((Int32*)e + 6)) {
		p5 = (IntPtr)(*((Int32*)e + 1));
	} else {
		p5 = (IntPtr)((byte*)e + 4);
	}
	return (sbyte*)(p5.ToPointer());
}

unsafe static public void Deallocate(std.allocator* e, sbyte* _Ptr, uint _Count) {
	Module.delete(_Ptr);
}

unsafe static public uint StringMaxSize(std.basic_string* e) {
	return 4294967294u;
}

unsafe static public sbyte* Allocate(std.allocator* e, uint _Count) {
	return (sbyte*)Module.@new(_Count);
}

unsafe static public uint AllocatorMaxSize(std.allocator* e) {
	return uint.MaxValue;
}

unsafe static public sbyte* AllocateRaw(uint _Count, sbyte* __unnamed001) {
	return (sbyte*)Module.@new(_Count);
}


//-------------------------------------------------

unsafe public static byte* CNV_CtoU(byte* des, byte* src) 
{
	 // Widens a zero-terminated 8-bit string into 16-bit little-endian units with zero high bytes.
	 // For a source shorter than 512 bytes, des must hold at least 2*length+4 bytes.
	 int i = 0;

	 while (src[i] != 0) {        // get source string length
		 // The length scan stops at 512 even without a terminator, so i is at most 512.
		 if (++i >= 512) {
			 break;
         }
	 }

	 // Two zero bytes follow the unit at des[2i]. Worked example: for "AB", i is 2 and des becomes
	 // 'A',0,'B',0,0,0,0,0.
	 des[(i<<1)+2] = 0;                /** last 2 byte ... */
	 des[(i<<1)+3] = 0;
     if (i >= 0) {
          // Copying runs from index i down to 0, so the source's terminator at index i is copied
          // as the zero unit at des[2i].
          do {
            des[i<<1] = src[i];         /* 8ビット文字→16ビット文字へのコピー */
            des[(i<<1)+1] = 0;          /* 16bit MSbyte の上位 8ビットを等と一致 */
            --i;
          } while (i >= 0);
    }

	 return des;
}
/// <summary>
/// Narrows 16-bit little-endian text to 8 bits by keeping only each unit's low byte. A unit whose
/// low byte is zero ends the copy, so des needs up to 513 bytes.
/// </summary>
unsafe public static byte* CNV_UtoC(byte* des, byte* src) 
{
	int i = 0;

        do {
            byte p = src[(i << 1)];	    // 16ビットコードの LSB のみコピー
            if (p == 0)
                break;
            // After 512 units the loop stops even without a terminator in src.
            des[i++] = p;
        } while (i < 512);
	des[i] = 0;

	return des;
}


//------------------------------------------------------
// common functions

public static short zGetAsyncKeyState(Int32 vKey) 
{
    // Returns the raw key state with no masking; InputKeyCheck interprets the bit.
    return Module.GetAsyncKeyState(vKey);
}

//---------------
public static int get_CultureInfo() {
    // Maps the current UI culture to a language index. The index equals the match position in
    // slname, except that English with name "en-GB" gives 8, and no match gives 0. Examples:
    // "de-DE" gives 4, "en-GB" gives 8, "pt-BR" gives 0.
    CultureInfo c3 = CultureInfo.CurrentCulture;
    string sx1 = c3.TwoLetterISOLanguageName;		//"aa" "i-default"
    string sc2 = c3.Name;							//"aa-BB"
    Debug.WriteLine(String.Format("sx1={0} sc2={1}", sx1, sc2));

    // The array lengths come from LanguageCount and CultureCount; the indexes filled below must
    // stay within them.
    string[] slname = new string[LanguageCount];
    slname[0] = "en";
    slname[1] = "ja";
    slname[2] = "fr";
    slname[3] = "es";
    slname[4] = "de";
    slname[5] = "it";
    slname[6] = "ru";
    slname[7] = "zh";

    string[] sclname = new string[CultureCount];
    sclname[0] = "en-US";
    sclname[1] = "en-GB";

    for (int i = 0; i < slname.Length; i++) {
        // The comparison is culture-sensitive and case-sensitive, and the first matching entry
        // wins.
        if (String.Compare(sx1, slname[i]) == 0) {
            switch (i) {
                case 0:
                    // 軽いチェック
                    if (String.Compare(sc2, sclname[1]) == 0) {
                        return 8;
                    }

                    return 0;
                default:
                    return i;
            }
        }
    }
    return 0;
}

//-----------------------------------
public static void textBox_KeyPress_all(Object sender, KeyPressEventArgs e) {

        // Only digits 0 to 9 and backspace (0x08) reach the control; any other typed character is
        // marked handled and dropped.
        if ((e.KeyChar < '0') || (e.KeyChar > '9')) {
            if (e.KeyChar != 0x08) // back space
            {
                e.Handled = true;
            }
        }
}
/// <summary>
/// Marks every typed character handled, so keyboard typing cannot change the combo box text.
/// </summary>
public static void comboBox_KeyPress_all(Object sender, KeyPressEventArgs e) {
    e.Handled =true;
}


//-----------------------------------
public static Rectangle CalcCenter(Rectangle pa, Rectangle my) 
{
    // Centres my inside pa, using integer halves. Example: pa at (100,50) sized 400x300 and my
    // sized 200x100 give (200-100+100, 150-50+50) = (200,150).
    int paY = pa.Location.Y;
    int paX = pa.Location.X;
    int paH = pa.Size.Height;
    int paW = pa.Size.Width;
    int myH = my.Size.Height;
    int myW = my.Size.Width;

    Rectangle c = new Rectangle((paW / 2 - myW / 2) + paX, (paH / 2 - myH / 2) + paY, myW, myH);

    return c;
}

/// <summary>
/// Clamps ix into 0..max-1; for example zIndex(7, 5) is 4 and zIndex(-2, 5) is 0. When max is 0,
/// the second check yields -1.
/// </summary>
public static int zIndex(int ix, int max) 
{

    if (ix < 0) {
        ix = 0;
    }
    if (ix > (max-1)) {
        ix = max - 1;
    }
    return ix;
}

unsafe public static int ssCharCopy(sbyte *pt, String ss, int max)	/* text -> code_PC  とりあえず全角 */
{
    int ix;
    int len;
    UnicodeEncoding encoding = new UnicodeEncoding();

    // UnicodeEncoding gives UTF-16 little-endian bytes without a byte order mark, two bytes per
    // BMP character.
    byte[] sb = encoding.GetBytes(ss);
    len = encoding.GetByteCount(ss);

    // max limits bytes, not characters; the copy is cut to max bytes.
    if (len > max)
        len = max;

    for (ix = 0; ix < len; ++ix) {
        pt[ix] = (sbyte)sb[ix];
    }

    // Two zero bytes end the text, so pt must hold max+2 bytes. The return value is the number of
    // text bytes copied.
    pt[ix] = 0;
    pt[ix+1] = 0;

    return len;
}

unsafe public static int ssByteCopy(sbyte *pt, String ss, int max)	/* text -> code_PC  とりあえず全角 */
{
    int ix;
    int len;
    ASCIIEncoding encoding = new ASCIIEncoding();

    // Characters outside ASCII are encoded as '?', so len equals the string length.
    byte[] sb = encoding.GetBytes(ss);
    len = encoding.GetByteCount(ss);

    if (len > max)
        len = max;

    for (ix = 0; ix < len; ++ix) {
        pt[ix] = (sbyte)sb[ix];
    }

    // A single zero byte ends the text, so pt must hold max+1 bytes.
    pt[ix] = 0;

    return len;
}

/// <summary>
/// Parses up to 8 hex digits, most significant first, into a non-negative int; an empty string
/// gives 0. Any failure returns -1, which no valid input can produce.
/// </summary>
public static int __ss_hex(String ss) 
{
    UInt16 p;
    int ji, ix, qx;

    int tot = 0;

    ji = ss.Length;

    // Nine or more digits cannot fit in 32 bits. With exactly 8 digits, a first character above
    // '7' would set the sign bit, so it is rejected.
    if (ji > 8) return (-1);
    if (ji == 8) {
        if (ss[0] > '7') return (-1);
    }

    ix = 0;
    if (ix < ji) {
        // qx is the bit shift for the current digit. Worked example: "1A3" starts at qx 8, giving
        // 256 + 160 + 3 = 419.
        qx = (ji * 4) - 4;
        do {
            p = ss[ix];
            if (((p >= '0') && (p <= '9')) ||
                ((p >= 'A') && (p <= 'F')) ||
                ((p >= 'a') && (p <= 'f'))) {
                p = (UInt16)Uri.FromHex((char)(p));
                tot = (p << qx) + tot;
                ++ix;
                qx = qx - 4;
            }
            else
                return -1;

        } while (ix < ji);
    }
    return (tot);
}

/// <summary>
/// Same parsing and the same -1 results as __ss_hex.
/// </summary>
public static int __ss_hex_check(String ss) 
{
    UInt16 p;
    int ji, ix, qx;

    int tot = 0;

    ji = ss.Length;

    if (ji > 8) return (-1);
    if (ji == 8) {
        if (ss[0] > '7') return (-1);
    }

    ix = 0;
    if (ix < ji) {
        qx = (ji * 4) - 4;
        do {
            p = ss[ix];
            if (((p >= '0') && (p <= '9')) ||
                ((p >= 'A') && (p <= 'F')) ||
                ((p >= 'a') && (p <= 'f'))) {
                p = (UInt16)Uri.FromHex((char)(p));
                tot = (p << qx) + tot;
                ++ix;
                qx = qx - 4;
            }
            else
                return -1;

        } while (ix < ji);
    }
    return (tot);
}

/// <summary>
/// Zero-pads 0..9 to two characters ("07"); from 10 upward the value is printed from its tens and
/// units parts ("42").
/// </summary>
public static string __z_box2(int x) {
    string stx;
    if (x > 9) {
        int tmp = x % 10;
        stx = x / 10 + "" + tmp;
    }
    else {
        stx = "0" + x;
    }
    return stx;
}

/// <summary>
/// Zero becomes the empty string, and any other value its decimal text.
/// </summary>
public static string _zr_box(int x) 
{
    string s;

    if (x != 0)
        s = "" + (x);
    else
        s = "";
    return s;
}

/// <summary>
/// Converts a time of day to a 5-minute slot index, rounding minutes down. Example: 13:47 gives
/// 13*12 + 47/5 = 156 + 9 = 165; a day spans slots 0..287.
/// </summary>
public static int CNV_TIME(int hour, int minute) 
{		/*　丸めこむ！ */
    return (hour * 12) + (minute / 5);
}

/// <summary>
/// Converts seconds to the same 5-minute slots (288 per day). Example: 3600 seconds gives
/// 3600*288/86400 = 12. The multiply comes first, in int.
/// </summary>
public static int CNV_SEC(int sec) 
{
    return (sec * 288) / 24 / 60 / 60;
}

/// <summary>
/// Reverses the four bytes in place, for example 0x11223344 becomes 0x44332211; on a little-endian
/// machine this yields big-endian order.
/// </summary>
unsafe public static void DW_bigend(UInt32 *dt) 
{					/* ビックに変換	 */
    byte tmp = ((byte *)dt)[0];
    ((byte *)dt)[0] = ((byte *)dt)[3];
    ((byte *)dt)[3] = tmp;

    tmp = ((byte *)dt)[1];
    ((byte *)dt)[1] = ((byte *)dt)[2];
    ((byte *)dt)[2] = tmp;
}
/// <summary>
/// Swaps the two bytes in place, for example 0x1234 becomes 0x3412.
/// </summary>
unsafe public static void W_bigend(UInt16 *dt) 
{					/* ビックに変換	 */
    byte tmp = ((byte *)dt)[0];
    ((byte *)dt)[0] = ((byte *)dt)[1];
    ((byte *)dt)[1] = tmp;
}

public static Boolean InputKeyCheck(Int32 no) 
{		//キーを押したかチェック
    // Shifting the 16-bit state right by 15 leaves only the high bit, which is set while the key
    // is down.
    UInt16 ux = (UInt16)(Module.GetAsyncKeyState(no));

    ux = (UInt16)(ux >> 15);

    return ((ux & 1) != 0);
}

/// <summary>
/// Draws a two-pixel, two-colour line between the given points.
/// </summary>
public static void SX_line(Graphics gf, int x1, int y1, int x2, int y2) 
{	/* 点線ライン 2色 */
    Pen penbk,penwh;

    Color clbk = Color.FromArgb(32, 48, 64);
    penbk = new Pen(clbk);

    Color clwh = Color.FromArgb(128, 144, 176);
    penwh = new Pen(clwh);

    // The second line sits one pixel down and right in a lighter colour.
    gf.DrawLine(penbk, x1, y1, x2, y2);
    gf.DrawLine(penwh, x1 + 1, y1 + 1, x2 + 1, y2 + 1);
    // The pens are created on each call and disposed here, after both lines are drawn.
    penbk.Dispose();
    penwh.Dispose();
}

// 曜日を求める元になる！　いろいろ
public static int CalcWeek(int year, int month, int day) {
	// Counting January and February as months 13 and 14 of the previous year moves the leap day to
	// the end of the counted year.
	if((month == 1) || (month == 2)) {	// 1月、2月の時
		--year;							// 1年減算
		month += 12;					// 1月、2月を13月、14月とみなし計算
	}

    // Gives 0 for Sunday through 6 for Saturday. Worked example: 1 January 2024 becomes month 13
    // of 2023: 505 + 2023 + (35 + 5 - 20) + 1 = 2549, and 2549 % 7 = 1, Monday.
    return (((year / 4 + year + ((month * 13 + 8) / 5 + year / 400 - year / 100)) + day) % 7);
}


/// <summary>
/// Returns the number of days in a month; February and any month outside 1..12 go through the leap
/// test.
/// </summary>
public static int CalcDayNum(int year, int month) 
{
    int num = 31;
    switch (month) {
        case 1:
        case 3:
        case 5:
        case 7:
        case 8:
        case 10:
        case 12:
            num = 31;
            break;
        case 4:
        case 6:
        case 9:
        case 11:
            num = 30;
            break;
        case 2:
        default:
            int dax = year - 1;
            // Let f(y) = y + y/4 - y/100 + y/400; then f(year) - f(year-1) is 1 plus 1 in a leap
            // year. The two sides therefore differ by a multiple of 7 (-49) only when year is a
            // leap year, giving 29. Example: 2024 gives 29 and 2023 gives 28.
            if(((year + (year / 400 - year / 100) + year / 4 + 10) % 7) !=
                (dax + (dax / 400 - dax / 100) + dax / 4 + 61) % 7) {
                num = 28;
            } else {
                num = 29;
            }
            break;
    }
    return (num);
}
public static int CalcTimeConv(int year, int month, int day) 
{
    int i;
    int cal = 0;
    // Month is capped at 13, so the loop can add at most the 12 full months; a month below 1
    // returns 0.
    if (month > 13) {
        month = 13;
    }
    else if (month < 1) {
        return (0);
    }

    i = 0;
    if (i < month) {
        do {
            if (i != 0) {
                // Index 0 is skipped, so only months 1..month-1 are summed.
                cal = (CalcDayNum(year, i) + cal);
            }
            i += 1;
        } while (i < month);
    }

    // Gives the minutes from the start of the year to the start of the given day. Example: 1 March
    // 2024 has 31+29 = 60 earlier days, so the result is (60+1)*1440 - 1440 = 86400.
    return ((cal + day) * 24 * 60 - (24 * 60));
}

/// <summary>
/// Turns a minute offset within the year into a weekday bit mask (bit 0 Sunday .. bit 6 Saturday),
/// using the same formula as CalcWeek. Example: minute 0 of 2024 is 1 January, a Monday, giving 1
/// &lt;&lt; 1 = 2.
/// </summary>
public static byte CalcWeekfromMinute(int year, int st_min)
{
    int m = 1;
    int day = 1;
    int i;
    // Subtracts whole months until the remainder fits in month m, and stops once m passes 12.
    for (;;) {
        int mx = CalcDayNum(year, m) * 24 * 60;
        if (st_min < mx)
            break;
        st_min = st_min - mx;
        m += 1;
        if ((m) > 12)
            break;
    }
    i = year;
    if ((m == 1) || (m == 2)) {
        i -= 1;
        m += 12;
    }

    // This is CalcWeek's sum without the day term; the day is added after it is found below.
    i = (i / 4 + i + ((m * 13 + 8) / 5 + i / 400 - i / 100));

    // Whole days left in st_min advance the day count starting from 1, which stops at 32.
    for (;;) {
        if (st_min < 24 * 60)               /* 日以下を算出 */
            break;
        st_min = st_min - (24 * 60);
        ++day;
        if ((day) >= 32)
            break;
    }

    i = ((i + day) % 7);
    return ((byte)(1 << i));
}


// ------------------------------------
public static void SX650_31stat() 
{
}
/// <summary>
/// These four bodies are empty, so calling them does nothing.
/// </summary>
public static void SX650_31prog() 
{
}
public static void SX01K_31stat() 
{
}
public static void SX01K_31prog() 
{
}
public static void SX150_31stat() 
{
}
public static void SX150_31prog() 
{
}

/// <summary>
/// Only writes a trace line to the debug output with a constant 0; CU360_21prog below does the same
/// with its own label.
/// </summary>
public static void CU360_21stat() 
{
    Debug.WriteLine(String.Format("CU360_21stat()  {0}", 0));
}
public static void CU360_21prog() 
{
    Debug.WriteLine(String.Format("CU360_21prog()  {0}", 0));
}
};
