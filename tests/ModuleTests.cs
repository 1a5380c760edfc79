/*
 * Exercises the Module helpers and the main window under xUnit. Most tests call one static helper
 * with fixed input and compare its result, using unsafe pointers and stack buffers where a helper
 * takes raw memory. The first test launches the built assembly under mono and finds its window
 * with xdotool. The culture test changes the thread culture and always restores it, so tests share
 * no other state.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using FIRMWARE;
using FIRMWARE.netC.RAM;
using Xunit;

public unsafe class ModuleTests {
    [Fact]
    public void ProgramStartsWithItsMainWindow() {
        // The assembly path is quoted so that a path containing spaces reaches mono as one
        // argument.
        var program = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(MainForm).Assembly.Location + "\"") { UseShellExecute = false });
        try {
            // After four seconds the process must still be running, so a startup crash fails the
            // test.
            Thread.Sleep(4000);
            Assert.False(program.HasExited);
            // The anchored pattern matches only a window titled exactly FIRMWARE; xdotool prints
            // one id per match, so empty output means no window.
            var search = Process.Start(new ProcessStartInfo("xdotool", "search --name ^FIRMWARE$") { UseShellExecute = false, RedirectStandardOutput = true });
            string windows = search.StandardOutput.ReadToEnd();
            search.WaitForExit();
            Assert.NotEqual("", windows.Trim());
        } finally {
            // Kill runs even when an assert fails, so no window stays open for later tests.
            program.Kill();
        }
    }

    [Fact]
    public void HandlesCarryObjectsThroughNativeSlots() {
        SetupProfHandle d; StrDataHandle b; MainFormHandle f;
        var prof = new SetupProf(); var data = new StrData();
        using (var form = new MainForm()) {
            // Each Alloc call returns the slot it was given, and the Set call stores the object
            // there.
            Module.SetSetupProf(Module.AllocSetupProfHandle(&d), prof);
            Module.SetStrData(Module.AllocStrDataHandle(&b), data);
            Module.SetMainForm(Module.AllocMainFormHandle(&f), form);
            // Get and FromHandle must both give back the very same instance, not a copy.
            Assert.Same(prof, Module.GetSetupProf(&d));
            Assert.Same(prof, Module.SetupProfFromHandle(&d));
            Assert.Same(data, Module.GetStrData(&b));
            Assert.Same(data, Module.StrDataFromHandle(&b));
            Assert.Same(form, Module.GetMainForm(&f));
            Assert.Same(form, Module.MainFormFromHandle(&f));
            Module.FreeSetupProfHandle(&d); Module.FreeStrDataHandle(&b); Module.FreeMainFormHandle(&f);
            // Freeing clears each slot, checked through the first four bytes of all three.
            Assert.Equal(0, *(int*)&d + *(int*)&b + *(int*)&f);
        }
    }

    [Fact]
    public void MovesClearTheSourceAndCopiesReturnTheirTarget() {
        uint src = 0x1234, dst = 0;
        // The move copies the four bytes, zeroes the source and returns the target pointer.
        Assert.True(Module.MoveTimevec((std._Timevec*)&dst, (std._Timevec*)&src) == (std._Timevec*)&dst);
        Assert.Equal(0x1234u, dst); Assert.Equal(0u, src);
        src = 0x5678;
        Module.AssignTimevec((std._Timevec*)&dst, (std._Timevec*)&src);
        Assert.Equal(0x5678u, dst); Assert.Equal(0u, src);
        byte a, c;
        // These copy helpers are checked only for returning their target.
        Assert.True(Module.CopyConstruct((std.y*)&a, (std.y*)&c) == (std.y*)&a);
        Assert.True(Module.ConstructFromAllocator((std.ao*)&a, (std.allocator*)&c) == (std.ao*)&a);
        Assert.True(Module.CopyAllocator((std.allocator*)&a, (std.allocator*)&c) == (std.allocator*)&a);
    }

    [Fact]
    public void TextWidensAndNarrows() {
        byte* narrow = stackalloc byte[4] { (byte)'A', (byte)'B', 0, 0x55 };
        byte* wide = stackalloc byte[8];
        // Each byte becomes the low byte of a 16-bit unit up to the terminator, so "AB" turns into
        // A,0,B,0,0,0.
        Module.CNV_CtoU(wide, narrow);
        Assert.Equal("A\0B\0\0\0", new string((sbyte*)wide, 0, 6));
        // The second unit is now 0x0143; narrowing keeps only its low byte, 'C'.
        wide[2] = (byte)'C'; wide[3] = 1;
        Module.CNV_UtoC(narrow, wide);
        Assert.Equal("AC\0", new string((sbyte*)narrow, 0, 3));
    }

    [Fact]
    public void TextCopiesIntoBuffers() {
        sbyte* buf = stackalloc sbyte[16];
        // Two UTF-16 characters count as 4 bytes, and a zero unit follows them.
        Assert.Equal(4, Module.ssCharCopy(buf, "Hi", 10));
        Assert.Equal("H\0i\0\0\0", new string(buf, 0, 6));
        Assert.Equal(2, Module.ssByteCopy(buf, "ok", 10));
        Assert.Equal("ok\0", new string(buf, 0, 3));
    }

    [Fact]
    public void TextCopiesAreCutAtMax() {
        sbyte* buf = stackalloc sbyte[16];
        // The returned count stops at max, 3.
        Assert.Equal(3, Module.ssCharCopy(buf, "Hi!", 3));
        Assert.Equal("H\0i\0\0", new string(buf, 0, 5));
        // Only three of the six characters are copied, then a zero byte.
        Assert.Equal(3, Module.ssByteCopy(buf, "abcdef", 3));
        Assert.Equal("abc\0", new string(buf, 0, 4));
    }

    [Theory]
    [InlineData("ja-JP", 1)]
    [InlineData("en-US", 0)]
    [InlineData("en-GB", 8)]
    [InlineData("ko-KR", 0)]
    public void CultureGivesLanguageIndex(string culture, int index) {
        CultureInfo saved = Thread.CurrentThread.CurrentCulture;
        try {
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            Assert.Equal(index, Module.get_CultureInfo());
        } finally {
            // Restoring the saved culture keeps it from leaking into tests that follow on this
            // thread.
            Thread.CurrentThread.CurrentCulture = saved;
        }
    }

    [Fact]
    public void InputFiltersPassOnlyDigitsAndBackspace() {
        Func<char, bool> handled = ch => { var e = new KeyPressEventArgs(ch); Module.textBox_KeyPress_all(null, e); return e.Handled; };
        Assert.False(handled('7')); Assert.False(handled('\b'));
        // '/' and ':' sit just below '0' and just above '9', so they test both ends of the digit
        // range.
        Assert.True(handled('a')); Assert.True(handled('/')); Assert.True(handled(':'));
        var combo = new KeyPressEventArgs('7');
        // The combo box filter swallows even a digit.
        Module.comboBox_KeyPress_all(null, combo);
        Assert.True(combo.Handled);
    }

    [Fact]
    public void LayoutCentresAndLineDrawsTwoColours() {
        // x is 10 + (101 - 50) / 2 = 35 and y is 20 + (71 - 20) / 2 = 45, with the odd half
        // dropped.
        Assert.Equal(new Rectangle(35, 45, 50, 20), Module.CalcCenter(new Rectangle(10, 20, 101, 71), new Rectangle(0, 0, 50, 20)));
        using (var bmp = new Bitmap(8, 8))
        using (var g = Graphics.FromImage(bmp)) {
            Module.SX_line(g, 1, 1, 5, 1);
            // The row of the line and the row below it must get two different colours.
            Assert.Equal(Color.FromArgb(32, 48, 64).ToArgb(), bmp.GetPixel(3, 1).ToArgb());
            Assert.Equal(Color.FromArgb(128, 144, 176).ToArgb(), bmp.GetPixel(3, 2).ToArgb());
        }
    }

    [Fact]
    public void IndexIsClamped() {
        // Indexes are held to 0 through count - 1, so -3 gives 0 and 9 gives 4.
        Assert.Equal(0, Module.zIndex(-3, 5));
        Assert.Equal(2, Module.zIndex(2, 5));
        Assert.Equal(4, Module.zIndex(9, 5));
    }

    [Fact]
    public void HexParses() {
        Assert.Equal(0x1A3, Module.__ss_hex("1A3"));
        Assert.Equal(0x7fffffff, Module.__ss_hex_check("7fffffff"));
        // An empty string parses as 0, not as an error.
        Assert.Equal(0, Module.__ss_hex(""));
    }

    [Fact]
    public void BadHexGivesMinusOne() {
        // The bad inputs are a non-hex digit, a value above int.MaxValue, nine digits and a
        // leading space.
        foreach (var bad in new[] { "1G", "80000000", "123456789", " 1" }) {
            Assert.Equal(-1, Module.__ss_hex(bad));
            Assert.Equal(-1, Module.__ss_hex_check(bad));
        }
    }

    [Fact]
    public void NumbersFormat() {
        Assert.Equal("05", Module.__z_box2(5));
        Assert.Equal("123", Module.__z_box2(123));
        // Zero formats as an empty string, while negatives keep their sign.
        Assert.Equal("", Module._zr_box(0));
        Assert.Equal("-7", Module._zr_box(-7));
    }

    [Fact]
    public void TimeConvertsToFiveMinuteUnits() {
        // 13 hours give 156 five-minute units, and 47 minutes add 9 more for 165.
        Assert.Equal(165, Module.CNV_TIME(13, 47));
        // 86400 seconds divided by 300 gives 288.
        Assert.Equal(288, Module.CNV_SEC(86400));
    }

    [Fact]
    public void CalendarFindsWeekdaysAndMinutes() {
        Assert.Equal(6, Module.CalcWeek(2000, 1, 1));
        Assert.Equal(2, Module.CalcWeek(2026, 12, 15));
        Assert.Equal(30, Module.CalcDayNum(2026, 4));
        // The result is the minutes before the given day: January's 31 days plus one day is 32 ×
        // 1440 = 46080.
        Assert.Equal(46080, Module.CalcTimeConv(2026, 2, 2));
        // Month 0 gives 0 minutes.
        Assert.Equal(0, Module.CalcTimeConv(2026, 0, 5));
        Assert.Equal(0x40, Module.CalcWeekfromMinute(2000, 0));
        Assert.Equal(0x01, Module.CalcWeekfromMinute(2026, Module.CalcTimeConv(2026, 12, 13) + 600));
    }

    [Fact]
    public void FebruaryFollowsLeapYears() {
        Assert.Equal(28, Module.CalcDayNum(2023, 2));
        Assert.Equal(29, Module.CalcDayNum(2024, 2));
        // A century year counts as leap only when it divides by 400.
        Assert.Equal(28, Module.CalcDayNum(1900, 2));
        Assert.Equal(29, Module.CalcDayNum(2000, 2));
    }

    [Fact]
    public void ByteOrderReverses() {
        uint dw = 0x11223344; ushort w = 0x1122;
        // Both helpers reverse the byte order in place.
        Module.DW_bigend(&dw); Module.W_bigend(&w);
        Assert.Equal(0x44332211u, dw);
        Assert.Equal((ushort)0x2211, w);
    }
}
