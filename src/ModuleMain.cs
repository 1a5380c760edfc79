using System;
using System.Windows.Forms;
using FIRMWARE;

static partial class Module {
        // Lengths of the language list and the culture list in get_CultureInfo.
        public const int LanguageCount = 8;
        public const int CultureCount = 2;

        [STAThread]
        static void Main() {
                Application.Run(new MainForm());
        }

// One more holder of a locale's shared value: its count sits after its table pointer.
unsafe static public void IncrementLocaleRefCount(Int32 p) {
	++*((UInt32*)p + 1);
}

// std::string assign: e takes at most _Count chars of _Right from _Roff, inline when they fit in
// 15, else in a buffer from Allocate; the text ends with a zero.
unsafe static public std.basic_string* AssignString(std.basic_string* e, std.basic_string* _Right, uint _Roff, uint _Count) {
	uint num = StringSize(_Right) - _Roff;
	if (_Count < num) {
		num = _Count;
	}
	if (15u < num) {
		*((Int32*)e + 1) = (Int32)Allocate((std.allocator*)e, num + 1);
		*((Int32*)e + 6) = (Int32)num;
	}
	sbyte* p = StringData(e);
	MoveChars(p, StringData(_Right) + _Roff, num);
	p[num] = 0;
	*((Int32*)e + 5) = (Int32)num;
	return e;
}
};
