/*
 * Checks the Module helpers that allocate memory, build and copy native-layout strings, share
 * locale data and read keyboard state. NativeString lays out a basic_string by hand so the copy
 * test has a source, and the key test drives a real key press through xdotool between reads.
 */
using System.Diagnostics;
using System.Threading;
using Xunit;

// Jobs that call native code: MSVCR80.DLL and USER32.DLL through the stand-in and App.config's dllmap.
public unsafe class NativeTests {
    /// <summary>
    /// Fills the string by int offsets: 6 holds capacity 15 and 5 the length; text over 15
    /// characters gets a heap buffer whose pointer goes at offset 1.
    /// </summary>
    static std.basic_string NativeString(string text) {
        std.basic_string s;
        *((int*)&s + 6) = 15;
        *((int*)&s + 5) = text.Length;
        if (text.Length > 15) {
            *((int*)&s + 6) = text.Length;
            *((int*)&s + 1) = (int)Module.Allocate((std.allocator*)&s, (uint)text.Length + 1);
        }
        // StringData finds the inline buffer or the heap pointer, depending on the capacity set
        // above.
        Module.ssByteCopy(Module.StringData(&s), text, text.Length);
        return s;
    }

    [Fact]
    public void CopyStringCopiesShortAndLongText() {
        foreach (var text in new[] { "short", "sixteen or more chars" }) {
            std.basic_string src = NativeString(text), dst;
            Assert.True(Module.CopyString(&dst, &src) == &dst);
            Assert.Equal((uint)text.Length, Module.StringSize(&dst));
            Assert.Equal(text, new string(Module.StringCStr(&dst)));
            // Data sits inline at byte 4 for short text and elsewhere for long text.
            Assert.Equal(text.Length > 15, Module.StringData(&dst) != (sbyte*)&dst + 4);
            // The copy must own its buffer, not share the source's.
            Assert.True(Module.StringData(&dst) != Module.StringData(&src));
        }
        Assert.Equal(4294967294u, Module.StringMaxSize(null));
        sbyte x = 1, y = 2;
        Module.AssignChar(&x, &y);
        Assert.Equal(2, x);
    }

    [Fact]
    public void AllocatedMemoryLiesBelowFourGigabytesAndRoundTrips() {
        sbyte* a = Module.Allocate(null, 64), b = Module.AllocateRaw(64, null);
        // NativeString stores heap pointers as int, so allocations must lie below 0x80000000.
        Assert.True((ulong)a < 0x80000000UL && (ulong)b < 0x80000000UL);
        Module.ssByteCopy(a, "firmware", 60);
        // Nine bytes carry "firmware" and its terminator.
        Assert.True(Module.MoveChars(b, a, 9) == b);
        Assert.Equal("firmware", new string(b));
        Module.Deallocate(null, a, 64);
        Module.Deallocate(null, b, 64);
        Assert.Equal(uint.MaxValue, Module.AllocatorMaxSize(null));
    }

    [Fact]
    public void CopyLocaleCountsASecondHolder() {
        uint* shared = (uint*)Module.Allocate(null, 8);
        // The second word of the shared block is its holder count, starting at 1.
        shared[1] = 1;
        uint src = (uint)shared, dst = 0;
        Module.CopyLocale((std.locale*)&dst, (std.locale*)&src);
        Assert.Equal(src, dst);
        // Copying a locale copies the pointer and raises the count from 1 to 2.
        Assert.Equal(2u, shared[1]);
        Module.Deallocate(null, (sbyte*)shared, 8);
    }

    static void Xdotool(string args) {
        // Waits for xdotool to exit, then 200 ms more before the next key-state read.
        Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false }).WaitForExit();
        Thread.Sleep(200);
    }

    [Fact]
    public void HeldKeyReadsAsDown() {
        Assert.False(Module.InputKeyCheck(0x41));
        Xdotool("keydown a");
        Assert.True(Module.InputKeyCheck(0x41));
        // A negative result means the top bit is set, which marks the key as down.
        Assert.True(Module.zGetAsyncKeyState(0x41) < 0);
        Xdotool("keyup a");
        Assert.False(Module.InputKeyCheck(0x41));
    }
}
