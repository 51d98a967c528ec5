public partial class ProtocolController
{
    /// <summary>
    /// Flat lookup table of message handlers, with one slot for each (main, sub) pair packed into a
    /// single int. Its length is 1 &lt;&lt; 16 = 65536, which exactly covers main and sub each in
    /// 0..255: the largest pair (255, 255) packs to 65280 + 255 = 65535, the last valid index.
    /// Slots that are never assigned keep the array default of null, so most of the table stays
    /// empty, and reading an unregistered pair yields null rather than throwing.
    /// </summary>
    private ProtocolHandler[] handler = new ProtocolHandler[1 << 16];

    /// <summary>
    /// Two-key indexer that maps a (main, sub) pair to its handler slot by putting main in the high
    /// byte and sub in the low byte of the index, so a lookup is a single array access with no
    /// hashing. The packing stays one-to-one only while sub is in 0..255. A sub of 256 or more
    /// spills into the next main's block: for example (1, 256) packs to 256 + 256 = 512, the same
    /// slot as (2, 0).
    /// </summary>
    public ProtocolHandler this[int main, int sub]
    {
        // Any caller can read. A pair with nothing registered returns null, so code that
        // dispatches a packet must check the result before invoking it. A pair whose packed index
        // falls outside 0..65535, such as a negative main or a main of 256 or more, makes the
        // array access throw IndexOutOfRangeException.
        get
        {
            // Worked example: main 5, sub 40 gives 5 << 8 = 1280, plus 40 = slot 1320.
            return handler[(main << 8) + sub];
        }
        // Only code inside ProtocolController can write to the table, so outside callers can look
        // handlers up but cannot replace them.
        private set
        {
            // Assigning to a pair that already holds a handler overwrites it without any check, so
            // the last assignment to a slot wins.
            handler[(main << 8) + sub] = value;
        }
    }


    /// <summary>
    /// Fills the dispatch table once, at construction. Each (main, sub) pair is bound to the method
    /// whose name spells out those two numbers zero-padded to three digits, so Protocol_005_040
    /// sits at [5, 40]. Pairs are listed in ascending main order, and any pair not listed here
    /// keeps a null handler. Supporting a new message takes a method with the ProtocolHandler
    /// shape, meaning one Packet parameter as Protocol_001_000 shows, plus one line here. Without
    /// that line the method cannot be reached through the indexer.
    /// </summary>
    public ProtocolController()
    {
        // The main 1 block starts at 1 << 8 = 256, so [1, 0] lands in slot 256 and [1, 21] in slot
        // 277. Gaps such as [1, 3] at slot 259 stay null.
        this[1, 0] = new ProtocolHandler(Protocol_001_000);
        this[1, 1] = new ProtocolHandler(Protocol_001_001);
        this[1, 2] = new ProtocolHandler(Protocol_001_002);
        this[1, 9] = new ProtocolHandler(Protocol_001_009);
        this[1, 10] = new ProtocolHandler(Protocol_001_010);
        this[1, 11] = new ProtocolHandler(Protocol_001_011);
        this[1, 12] = new ProtocolHandler(Protocol_001_012);
        this[1, 16] = new ProtocolHandler(Protocol_001_016);
        this[1, 18] = new ProtocolHandler(Protocol_001_018);
        this[1, 21] = new ProtocolHandler(Protocol_001_021);
        // Main 2 has no sub 0 entry, so slot 512 stays null. Its registered subs run from [2, 1]
        // at slot 513 to [2, 102] at slot 614.
        this[2, 1] = new ProtocolHandler(Protocol_002_001);
        this[2, 2] = new ProtocolHandler(Protocol_002_002);
        this[2, 3] = new ProtocolHandler(Protocol_002_003);
        this[2, 4] = new ProtocolHandler(Protocol_002_004);
        this[2, 6] = new ProtocolHandler(Protocol_002_006);
        this[2, 7] = new ProtocolHandler(Protocol_002_007);
        this[2, 8] = new ProtocolHandler(Protocol_002_008);
        this[2, 11] = new ProtocolHandler(Protocol_002_011);
        this[2, 12] = new ProtocolHandler(Protocol_002_012);
        this[2, 13] = new ProtocolHandler(Protocol_002_013);
        this[2, 20] = new ProtocolHandler(Protocol_002_020);
        this[2, 31] = new ProtocolHandler(Protocol_002_031);
        this[2, 32] = new ProtocolHandler(Protocol_002_032);
        this[2, 40] = new ProtocolHandler(Protocol_002_040);
        this[2, 41] = new ProtocolHandler(Protocol_002_041);
        this[2, 45] = new ProtocolHandler(Protocol_002_045);
        this[2, 46] = new ProtocolHandler(Protocol_002_046);
        this[2, 51] = new ProtocolHandler(Protocol_002_051);
        this[2, 99] = new ProtocolHandler(Protocol_002_099);
        this[2, 100] = new ProtocolHandler(Protocol_002_100);
        this[2, 101] = new ProtocolHandler(Protocol_002_101);
        this[2, 102] = new ProtocolHandler(Protocol_002_102);
        // Main 3 holds two handlers, [3, 0] at slot 768 and [3, 10] at slot 778.
        this[3, 0] = new ProtocolHandler(Protocol_003_000);
        this[3, 10] = new ProtocolHandler(Protocol_003_010);
        // Main 4 covers slots 1024 for [4, 0] through 1128 for [4, 104].
        this[4, 0] = new ProtocolHandler(Protocol_004_000);
        this[4, 1] = new ProtocolHandler(Protocol_004_001);
        this[4, 2] = new ProtocolHandler(Protocol_004_002);
        this[4, 3] = new ProtocolHandler(Protocol_004_003);
        this[4, 4] = new ProtocolHandler(Protocol_004_004);
        this[4, 5] = new ProtocolHandler(Protocol_004_005);
        this[4, 6] = new ProtocolHandler(Protocol_004_006);
        this[4, 7] = new ProtocolHandler(Protocol_004_007);
        this[4, 8] = new ProtocolHandler(Protocol_004_008);
        this[4, 9] = new ProtocolHandler(Protocol_004_009);
        this[4, 12] = new ProtocolHandler(Protocol_004_012);
        this[4, 13] = new ProtocolHandler(Protocol_004_013);
        this[4, 20] = new ProtocolHandler(Protocol_004_020);
        this[4, 101] = new ProtocolHandler(Protocol_004_101);
        this[4, 102] = new ProtocolHandler(Protocol_004_102);
        this[4, 104] = new ProtocolHandler(Protocol_004_104);
        // Main 5 registrations start at sub 40, slot 1320, and end at [5, 107], slot 1387. Subs
        // 0..39 of this block remain null.
        this[5, 40] = new ProtocolHandler(Protocol_005_040);
        this[5, 41] = new ProtocolHandler(Protocol_005_041);
        this[5, 50] = new ProtocolHandler(Protocol_005_050);
        this[5, 51] = new ProtocolHandler(Protocol_005_051);
        this[5, 52] = new ProtocolHandler(Protocol_005_052);
        this[5, 57] = new ProtocolHandler(Protocol_005_057);
        this[5, 58] = new ProtocolHandler(Protocol_005_058);
        this[5, 59] = new ProtocolHandler(Protocol_005_059);
        this[5, 60] = new ProtocolHandler(Protocol_005_060);
        this[5, 61] = new ProtocolHandler(Protocol_005_061);
        this[5, 62] = new ProtocolHandler(Protocol_005_062);
        this[5, 65] = new ProtocolHandler(Protocol_005_065);
        this[5, 66] = new ProtocolHandler(Protocol_005_066);
        this[5, 67] = new ProtocolHandler(Protocol_005_067);
        this[5, 70] = new ProtocolHandler(Protocol_005_070);
        this[5, 72] = new ProtocolHandler(Protocol_005_072);
        this[5, 80] = new ProtocolHandler(Protocol_005_080);
        this[5, 81] = new ProtocolHandler(Protocol_005_081);
        this[5, 82] = new ProtocolHandler(Protocol_005_082);
        this[5, 84] = new ProtocolHandler(Protocol_005_084);
        this[5, 85] = new ProtocolHandler(Protocol_005_085);
        this[5, 90] = new ProtocolHandler(Protocol_005_090);
        this[5, 92] = new ProtocolHandler(Protocol_005_092);
        this[5, 98] = new ProtocolHandler(Protocol_005_098);
        this[5, 99] = new ProtocolHandler(Protocol_005_099);
        this[5, 100] = new ProtocolHandler(Protocol_005_100);
        this[5, 101] = new ProtocolHandler(Protocol_005_101);
        this[5, 102] = new ProtocolHandler(Protocol_005_102);
        this[5, 103] = new ProtocolHandler(Protocol_005_103);
        this[5, 104] = new ProtocolHandler(Protocol_005_104);
        this[5, 105] = new ProtocolHandler(Protocol_005_105);
        this[5, 107] = new ProtocolHandler(Protocol_005_107);
        // Main 6: [6, 2] packs to 1536 + 2 = 1538, and [6, 70] packs to 1606.
        this[6, 2] = new ProtocolHandler(Protocol_006_002);
        this[6, 22] = new ProtocolHandler(Protocol_006_022);
        this[6, 23] = new ProtocolHandler(Protocol_006_023);
        this[6, 31] = new ProtocolHandler(Protocol_006_031);
        this[6, 49] = new ProtocolHandler(Protocol_006_049);
        this[6, 50] = new ProtocolHandler(Protocol_006_050);
        this[6, 51] = new ProtocolHandler(Protocol_006_051);
        this[6, 52] = new ProtocolHandler(Protocol_006_052);
        this[6, 53] = new ProtocolHandler(Protocol_006_053);
        this[6, 54] = new ProtocolHandler(Protocol_006_054);
        this[6, 55] = new ProtocolHandler(Protocol_006_055);
        this[6, 56] = new ProtocolHandler(Protocol_006_056);
        this[6, 57] = new ProtocolHandler(Protocol_006_057);
        this[6, 58] = new ProtocolHandler(Protocol_006_058);
        this[6, 59] = new ProtocolHandler(Protocol_006_059);
        this[6, 60] = new ProtocolHandler(Protocol_006_060);
        this[6, 61] = new ProtocolHandler(Protocol_006_061);
        this[6, 62] = new ProtocolHandler(Protocol_006_062);
        this[6, 63] = new ProtocolHandler(Protocol_006_063);
        this[6, 64] = new ProtocolHandler(Protocol_006_064);
        this[6, 65] = new ProtocolHandler(Protocol_006_065);
        this[6, 70] = new ProtocolHandler(Protocol_006_070);
        // Main 7 splits into a low run of subs 1..5 in slots 1793..1797 and a high run starting at
        // sub 101 in slot 1893.
        this[7, 1] = new ProtocolHandler(Protocol_007_001);
        this[7, 2] = new ProtocolHandler(Protocol_007_002);
        this[7, 3] = new ProtocolHandler(Protocol_007_003);
        this[7, 4] = new ProtocolHandler(Protocol_007_004);
        this[7, 5] = new ProtocolHandler(Protocol_007_005);
        this[7, 101] = new ProtocolHandler(Protocol_007_101);
        this[7, 102] = new ProtocolHandler(Protocol_007_102);
        this[7, 104] = new ProtocolHandler(Protocol_007_104);
        this[7, 105] = new ProtocolHandler(Protocol_007_105);
        this[7, 106] = new ProtocolHandler(Protocol_007_106);
        this[7, 108] = new ProtocolHandler(Protocol_007_108);
        // Main 8 spans [8, 1] at slot 2049 to [8, 32] at slot 2080.
        this[8, 1] = new ProtocolHandler(Protocol_008_001);
        this[8, 2] = new ProtocolHandler(Protocol_008_002);
        this[8, 3] = new ProtocolHandler(Protocol_008_003);
        this[8, 4] = new ProtocolHandler(Protocol_008_004);
        this[8, 5] = new ProtocolHandler(Protocol_008_005);
        this[8, 6] = new ProtocolHandler(Protocol_008_006);
        this[8, 7] = new ProtocolHandler(Protocol_008_007);
        this[8, 8] = new ProtocolHandler(Protocol_008_008);
        this[8, 9] = new ProtocolHandler(Protocol_008_009);
        this[8, 10] = new ProtocolHandler(Protocol_008_010);
        this[8, 11] = new ProtocolHandler(Protocol_008_011);
        this[8, 12] = new ProtocolHandler(Protocol_008_012);
        this[8, 21] = new ProtocolHandler(Protocol_008_021);
        this[8, 22] = new ProtocolHandler(Protocol_008_022);
        this[8, 23] = new ProtocolHandler(Protocol_008_023);
        this[8, 24] = new ProtocolHandler(Protocol_008_024);
        this[8, 31] = new ProtocolHandler(Protocol_008_031);
        this[8, 32] = new ProtocolHandler(Protocol_008_032);
        // The main 9 block begins at 2304, so [9, 3] is slot 2307 and [9, 60] is slot 2364.
        this[9, 3] = new ProtocolHandler(Protocol_009_003);
        this[9, 10] = new ProtocolHandler(Protocol_009_010);
        this[9, 11] = new ProtocolHandler(Protocol_009_011);
        this[9, 12] = new ProtocolHandler(Protocol_009_012);
        this[9, 13] = new ProtocolHandler(Protocol_009_013);
        this[9, 14] = new ProtocolHandler(Protocol_009_014);
        this[9, 50] = new ProtocolHandler(Protocol_009_050);
        this[9, 51] = new ProtocolHandler(Protocol_009_051);
        this[9, 52] = new ProtocolHandler(Protocol_009_052);
        this[9, 53] = new ProtocolHandler(Protocol_009_053);
        this[9, 54] = new ProtocolHandler(Protocol_009_054);
        this[9, 55] = new ProtocolHandler(Protocol_009_055);
        this[9, 56] = new ProtocolHandler(Protocol_009_056);
        this[9, 57] = new ProtocolHandler(Protocol_009_057);
        this[9, 58] = new ProtocolHandler(Protocol_009_058);
        this[9, 59] = new ProtocolHandler(Protocol_009_059);
        this[9, 60] = new ProtocolHandler(Protocol_009_060);
        // Main 10 starts at 2560, so [10, 75] lands in slot 2635, still well below the next block
        // at 2816.
        this[10, 1] = new ProtocolHandler(Protocol_010_001);
        this[10, 2] = new ProtocolHandler(Protocol_010_002);
        this[10, 3] = new ProtocolHandler(Protocol_010_003);
        this[10, 4] = new ProtocolHandler(Protocol_010_004);
        this[10, 5] = new ProtocolHandler(Protocol_010_005);
        this[10, 6] = new ProtocolHandler(Protocol_010_006);
        this[10, 9] = new ProtocolHandler(Protocol_010_009);
        this[10, 10] = new ProtocolHandler(Protocol_010_010);
        this[10, 12] = new ProtocolHandler(Protocol_010_012);
        this[10, 13] = new ProtocolHandler(Protocol_010_013);
        this[10, 14] = new ProtocolHandler(Protocol_010_014);
        this[10, 15] = new ProtocolHandler(Protocol_010_015);
        this[10, 16] = new ProtocolHandler(Protocol_010_016);
        this[10, 20] = new ProtocolHandler(Protocol_010_020);
        this[10, 22] = new ProtocolHandler(Protocol_010_022);
        this[10, 24] = new ProtocolHandler(Protocol_010_024);
        this[10, 30] = new ProtocolHandler(Protocol_010_030);
        this[10, 41] = new ProtocolHandler(Protocol_010_041);
        this[10, 45] = new ProtocolHandler(Protocol_010_045);
        this[10, 46] = new ProtocolHandler(Protocol_010_046);
        this[10, 47] = new ProtocolHandler(Protocol_010_047);
        this[10, 48] = new ProtocolHandler(Protocol_010_048);
        this[10, 51] = new ProtocolHandler(Protocol_010_051);
        this[10, 56] = new ProtocolHandler(Protocol_010_056);
        this[10, 58] = new ProtocolHandler(Protocol_010_058);
        this[10, 59] = new ProtocolHandler(Protocol_010_059);
        this[10, 61] = new ProtocolHandler(Protocol_010_061);
        this[10, 62] = new ProtocolHandler(Protocol_010_062);
        this[10, 63] = new ProtocolHandler(Protocol_010_063);
        this[10, 70] = new ProtocolHandler(Protocol_010_070);
        this[10, 71] = new ProtocolHandler(Protocol_010_071);
        this[10, 72] = new ProtocolHandler(Protocol_010_072);
        this[10, 73] = new ProtocolHandler(Protocol_010_073);
        this[10, 74] = new ProtocolHandler(Protocol_010_074);
        this[10, 75] = new ProtocolHandler(Protocol_010_075);
        // Main 11 runs from 2816 + 2 = 2818 up to 2816 + 53 = 2869.
        this[11, 2] = new ProtocolHandler(Protocol_011_002);
        this[11, 3] = new ProtocolHandler(Protocol_011_003);
        this[11, 4] = new ProtocolHandler(Protocol_011_004);
        this[11, 7] = new ProtocolHandler(Protocol_011_007);
        this[11, 9] = new ProtocolHandler(Protocol_011_009);
        this[11, 51] = new ProtocolHandler(Protocol_011_051);
        this[11, 52] = new ProtocolHandler(Protocol_011_052);
        this[11, 53] = new ProtocolHandler(Protocol_011_053);
        // Main 12 has two entries, in slots 3074 and 3075. Mains 13 and 14 register nothing, so
        // their blocks, slots 3328..3839, are all null.
        this[12, 2] = new ProtocolHandler(Protocol_012_002);
        this[12, 3] = new ProtocolHandler(Protocol_012_003);
        // Main 15: [15, 2] is slot 3842 and [15, 50] is slot 3890.
        this[15, 2] = new ProtocolHandler(Protocol_015_002);
        this[15, 3] = new ProtocolHandler(Protocol_015_003);
        this[15, 4] = new ProtocolHandler(Protocol_015_004);
        this[15, 5] = new ProtocolHandler(Protocol_015_005);
        this[15, 6] = new ProtocolHandler(Protocol_015_006);
        this[15, 7] = new ProtocolHandler(Protocol_015_007);
        this[15, 8] = new ProtocolHandler(Protocol_015_008);
        this[15, 9] = new ProtocolHandler(Protocol_015_009);
        this[15, 10] = new ProtocolHandler(Protocol_015_010);
        this[15, 11] = new ProtocolHandler(Protocol_015_011);
        this[15, 12] = new ProtocolHandler(Protocol_015_012);
        this[15, 16] = new ProtocolHandler(Protocol_015_016);
        this[15, 17] = new ProtocolHandler(Protocol_015_017);
        this[15, 21] = new ProtocolHandler(Protocol_015_021);
        this[15, 22] = new ProtocolHandler(Protocol_015_022);
        this[15, 23] = new ProtocolHandler(Protocol_015_023);
        this[15, 31] = new ProtocolHandler(Protocol_015_031);
        this[15, 32] = new ProtocolHandler(Protocol_015_032);
        this[15, 33] = new ProtocolHandler(Protocol_015_033);
        this[15, 50] = new ProtocolHandler(Protocol_015_050);
        // Main 16 runs from [16, 1] at slot 4097 to [16, 202] at 4096 + 202 = 4298. Sub 202 is
        // still below 256, so it does not spill into main 17's block at 4352.
        this[16, 1] = new ProtocolHandler(Protocol_016_001);
        this[16, 3] = new ProtocolHandler(Protocol_016_003);
        this[16, 100] = new ProtocolHandler(Protocol_016_100);
        this[16, 101] = new ProtocolHandler(Protocol_016_101);
        this[16, 102] = new ProtocolHandler(Protocol_016_102);
        this[16, 103] = new ProtocolHandler(Protocol_016_103);
        this[16, 104] = new ProtocolHandler(Protocol_016_104);
        this[16, 105] = new ProtocolHandler(Protocol_016_105);
        this[16, 106] = new ProtocolHandler(Protocol_016_106);
        this[16, 107] = new ProtocolHandler(Protocol_016_107);
        this[16, 108] = new ProtocolHandler(Protocol_016_108);
        this[16, 201] = new ProtocolHandler(Protocol_016_201);
        this[16, 202] = new ProtocolHandler(Protocol_016_202);
        // Main 17 holds subs 2..4, in slots 4354..4356.
        this[17, 2] = new ProtocolHandler(Protocol_017_002);
        this[17, 3] = new ProtocolHandler(Protocol_017_003);
        this[17, 4] = new ProtocolHandler(Protocol_017_004);
        // Main 18 runs from 4608 + 1 = 4609 through 4608 + 10 = 4618.
        this[18, 1] = new ProtocolHandler(Protocol_018_001);
        this[18, 2] = new ProtocolHandler(Protocol_018_002);
        this[18, 6] = new ProtocolHandler(Protocol_018_006);
        this[18, 7] = new ProtocolHandler(Protocol_018_007);
        this[18, 10] = new ProtocolHandler(Protocol_018_010);
        // Main 19 uses slots 4867 and 4868.
        this[19, 3] = new ProtocolHandler(Protocol_019_003);
        this[19, 4] = new ProtocolHandler(Protocol_019_004);
        // Main 20 has [20, 3] at slot 5123, then a run from [20, 59] at 5179 up to [20, 100] at
        // 5220.
        this[20, 3] = new ProtocolHandler(Protocol_020_003);
        this[20, 59] = new ProtocolHandler(Protocol_020_059);
        this[20, 60] = new ProtocolHandler(Protocol_020_060);
        this[20, 61] = new ProtocolHandler(Protocol_020_061);
        this[20, 62] = new ProtocolHandler(Protocol_020_062);
        this[20, 63] = new ProtocolHandler(Protocol_020_063);
        this[20, 64] = new ProtocolHandler(Protocol_020_064);
        this[20, 66] = new ProtocolHandler(Protocol_020_066);
        this[20, 67] = new ProtocolHandler(Protocol_020_067);
        this[20, 68] = new ProtocolHandler(Protocol_020_068);
        this[20, 69] = new ProtocolHandler(Protocol_020_069);
        this[20, 71] = new ProtocolHandler(Protocol_020_071);
        this[20, 72] = new ProtocolHandler(Protocol_020_072);
        this[20, 76] = new ProtocolHandler(Protocol_020_076);
        this[20, 77] = new ProtocolHandler(Protocol_020_077);
        this[20, 80] = new ProtocolHandler(Protocol_020_080);
        this[20, 81] = new ProtocolHandler(Protocol_020_081);
        this[20, 100] = new ProtocolHandler(Protocol_020_100);
        // Main 21 includes sub 0, so its first handler sits at the start of its block, 21 << 8 =
        // 5376. [21, 100] is slot 5476.
        this[21, 0] = new ProtocolHandler(Protocol_021_000);
        this[21, 1] = new ProtocolHandler(Protocol_021_001);
        this[21, 2] = new ProtocolHandler(Protocol_021_002);
        this[21, 3] = new ProtocolHandler(Protocol_021_003);
        this[21, 4] = new ProtocolHandler(Protocol_021_004);
        this[21, 5] = new ProtocolHandler(Protocol_021_005);
        this[21, 6] = new ProtocolHandler(Protocol_021_006);
        this[21, 7] = new ProtocolHandler(Protocol_021_007);
        this[21, 8] = new ProtocolHandler(Protocol_021_008);
        this[21, 9] = new ProtocolHandler(Protocol_021_009);
        this[21, 10] = new ProtocolHandler(Protocol_021_010);
        this[21, 11] = new ProtocolHandler(Protocol_021_011);
        this[21, 13] = new ProtocolHandler(Protocol_021_013);
        this[21, 14] = new ProtocolHandler(Protocol_021_014);
        this[21, 21] = new ProtocolHandler(Protocol_021_021);
        this[21, 22] = new ProtocolHandler(Protocol_021_022);
        this[21, 30] = new ProtocolHandler(Protocol_021_030);
        this[21, 31] = new ProtocolHandler(Protocol_021_031);
        this[21, 32] = new ProtocolHandler(Protocol_021_032);
        this[21, 33] = new ProtocolHandler(Protocol_021_033);
        this[21, 34] = new ProtocolHandler(Protocol_021_034);
        this[21, 35] = new ProtocolHandler(Protocol_021_035);
        this[21, 41] = new ProtocolHandler(Protocol_021_041);
        this[21, 42] = new ProtocolHandler(Protocol_021_042);
        this[21, 51] = new ProtocolHandler(Protocol_021_051);
        this[21, 52] = new ProtocolHandler(Protocol_021_052);
        this[21, 53] = new ProtocolHandler(Protocol_021_053);
        this[21, 54] = new ProtocolHandler(Protocol_021_054);
        this[21, 55] = new ProtocolHandler(Protocol_021_055);
        this[21, 57] = new ProtocolHandler(Protocol_021_057);
        this[21, 58] = new ProtocolHandler(Protocol_021_058);
        this[21, 59] = new ProtocolHandler(Protocol_021_059);
        this[21, 62] = new ProtocolHandler(Protocol_021_062);
        this[21, 63] = new ProtocolHandler(Protocol_021_063);
        this[21, 64] = new ProtocolHandler(Protocol_021_064);
        this[21, 70] = new ProtocolHandler(Protocol_021_070);
        this[21, 71] = new ProtocolHandler(Protocol_021_071);
        this[21, 72] = new ProtocolHandler(Protocol_021_072);
        this[21, 100] = new ProtocolHandler(Protocol_021_100);
        // Main 22: [22, 15] is at slot 5647 and [22, 50] at slot 5682.
        this[22, 15] = new ProtocolHandler(Protocol_022_015);
        this[22, 16] = new ProtocolHandler(Protocol_022_016);
        this[22, 17] = new ProtocolHandler(Protocol_022_017);
        this[22, 18] = new ProtocolHandler(Protocol_022_018);
        this[22, 19] = new ProtocolHandler(Protocol_022_019);
        this[22, 21] = new ProtocolHandler(Protocol_022_021);
        this[22, 23] = new ProtocolHandler(Protocol_022_023);
        this[22, 24] = new ProtocolHandler(Protocol_022_024);
        this[22, 25] = new ProtocolHandler(Protocol_022_025);
        this[22, 26] = new ProtocolHandler(Protocol_022_026);
        this[22, 31] = new ProtocolHandler(Protocol_022_031);
        this[22, 41] = new ProtocolHandler(Protocol_022_041);
        this[22, 42] = new ProtocolHandler(Protocol_022_042);
        this[22, 43] = new ProtocolHandler(Protocol_022_043);
        this[22, 44] = new ProtocolHandler(Protocol_022_044);
        this[22, 45] = new ProtocolHandler(Protocol_022_045);
        this[22, 50] = new ProtocolHandler(Protocol_022_050);
        // Main 23 uses slots 5898 and 5899.
        this[23, 10] = new ProtocolHandler(Protocol_023_010);
        this[23, 11] = new ProtocolHandler(Protocol_023_011);
        // Main 30 starts at 7680, and [30, 1]..[30, 4] fill slots 7681..7684.
        this[30, 1] = new ProtocolHandler(Protocol_030_001);
        this[30, 2] = new ProtocolHandler(Protocol_030_002);
        this[30, 3] = new ProtocolHandler(Protocol_030_003);
        this[30, 4] = new ProtocolHandler(Protocol_030_004);
        // Sub 255 is the largest sub that still packs inside main 30's block: 7680 + 255 = 7935,
        // one slot before [31, 0] at 7936. A sub of 256 here would land on that slot instead.
        this[30, 255] = new ProtocolHandler(Protocol_030_255);
        // Main 31 runs from 7936 + 1 = 7937 up to [31, 9] at slot 7945.
        this[31, 1] = new ProtocolHandler(Protocol_031_001);
        this[31, 2] = new ProtocolHandler(Protocol_031_002);
        this[31, 3] = new ProtocolHandler(Protocol_031_003);
        this[31, 4] = new ProtocolHandler(Protocol_031_004);
        this[31, 5] = new ProtocolHandler(Protocol_031_005);
        this[31, 6] = new ProtocolHandler(Protocol_031_006);
        this[31, 7] = new ProtocolHandler(Protocol_031_007);
        this[31, 8] = new ProtocolHandler(Protocol_031_008);
        this[31, 9] = new ProtocolHandler(Protocol_031_009);
        // Main 32 uses slots 8193 and 8194.
        this[32, 1] = new ProtocolHandler(Protocol_032_001);
        this[32, 2] = new ProtocolHandler(Protocol_032_002);
        // Main 33 runs from 8448 + 1 = 8449 through slot 8457.
        this[33, 1] = new ProtocolHandler(Protocol_033_001);
        this[33, 2] = new ProtocolHandler(Protocol_033_002);
        this[33, 3] = new ProtocolHandler(Protocol_033_003);
        this[33, 4] = new ProtocolHandler(Protocol_033_004);
        this[33, 5] = new ProtocolHandler(Protocol_033_005);
        this[33, 6] = new ProtocolHandler(Protocol_033_006);
        this[33, 7] = new ProtocolHandler(Protocol_033_007);
        this[33, 8] = new ProtocolHandler(Protocol_033_008);
        this[33, 9] = new ProtocolHandler(Protocol_033_009);
        // Main 34 puts [34, 1] and [34, 2] at slots 8705 and 8706, then [34, 10] and [34, 11] at
        // 8714 and 8715.
        this[34, 1] = new ProtocolHandler(Protocol_034_001);
        this[34, 2] = new ProtocolHandler(Protocol_034_002);
        this[34, 10] = new ProtocolHandler(Protocol_034_010);
        this[34, 11] = new ProtocolHandler(Protocol_034_011);
        // Mains 35, 40 and 41 each register only sub 1, in slots 8961, 10241 and 10497.
        this[35, 1] = new ProtocolHandler(Protocol_035_001);
        this[40, 1] = new ProtocolHandler(Protocol_040_001);
        this[41, 1] = new ProtocolHandler(Protocol_041_001);
        // Main 44 uses slots 11265..11267.
        this[44, 1] = new ProtocolHandler(Protocol_044_001);
        this[44, 2] = new ProtocolHandler(Protocol_044_002);
        this[44, 3] = new ProtocolHandler(Protocol_044_003);
        // Main 200 is far above the other blocks: 200 << 8 = 51200, so [200, 100] is slot 51300
        // and [200, 120] is slot 51320, still inside the 65536-slot table.
        this[200, 100] = new ProtocolHandler(Protocol_200_100);
        this[200, 101] = new ProtocolHandler(Protocol_200_101);
        this[200, 102] = new ProtocolHandler(Protocol_200_102);
        this[200, 104] = new ProtocolHandler(Protocol_200_104);
        this[200, 106] = new ProtocolHandler(Protocol_200_106);
        this[200, 107] = new ProtocolHandler(Protocol_200_107);
        this[200, 108] = new ProtocolHandler(Protocol_200_108);
        this[200, 120] = new ProtocolHandler(Protocol_200_120);
    }
    /// <summary>
    /// Handler bound to [1, 0]. It marks the client socket as able to log in before it reads
    /// anything from the packet, so that status change has already happened even if reading the
    /// packet throws. It then reads one byte at position 0 and treats it as a flag.
    /// </summary>
    public void Protocol_001_000(Packet packet) {
        // The status is written through the MonoSingleton<ClientSocket>.Inst accessor, not on a
        // local object, so it is not scoped to this packet.
        MonoSingleton<ClientSocket>.Inst.status = ENetStatus.CanLogin;
        byte isNewPlayer = packet.Get<byte>(0);
        // Only a value of 0 takes this branch. Any of the other 255 byte values skips it and
        // leaves m_IOS_Submittal with whatever value it already had.
        if (isNewPlayer == 0)
        {
            byte argLength = packet.Get<byte>(0);
            // For a zero flag, m_IOS_Submittal on the Role singleton is cleared. This handler only
            // ever sets that field to false.
            Singleton<Role>.Inst.m_IOS_Submittal = false;
        }
    }
}
