/*
 * Exercises the data helpers: spreadsheet rows read and written through MiniExcel files,
 * table-cell parsing into colours and vectors, key-value text and JSON round trips, activity time
 * strings, string and regex checks, random draws, byte conversion, reflection cloning and field
 * access, and a few small tools. The top-level classes are fixtures, each shaped to hit one case.
 * The spreadsheet test writes a temporary workbook, reads it, edits two rows and parses it again,
 * so its steps depend on each other. The log assertions read the captured `logs` list inherited
 * from `WorldTest`.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using MiniExcelLibs;
using TorroNia;
using UnityEngine;
using Xunit;

namespace TorroNia.Tests
{
    /// <summary>
    /// Public fields named exactly like the second header row of `WriteSheet`, so each column lands
    /// in the matching field.
    /// </summary>
    public class SheetRow { public int id; public string name; public float power; public bool active; }

    /// <summary>
    /// Marked serializable so D9 can see that `CloneClass` gives `Outer` a separate `Inner` rather
    /// than sharing the reference.
    /// </summary>
    [Serializable]
    public class Inner { public int hp; }
    /// <summary>
    /// Mixes value fields, a nested object and an auto-property, so D9 shows that properties are
    /// copied as well as fields.
    /// </summary>
    public class Outer { public int level; public string title; public Inner inner; public string Tag { get; set; } }
    /// <summary>
    /// Holds a list, an array and a dictionary so D9 can change each one on the source after
    /// cloning and see that the copy keeps its old contents.
    /// </summary>
    public class Pack { public List<string> items = new List<string>(); public int[] slots; public Dictionary<string, int> counts = new Dictionary<string, int>(); }
    /// <summary>
    /// Keeps a private instance field and a private static field on the base type, so the
    /// reflection calls in D9 must be told to look past `Holder` to reach them.
    /// </summary>
    public class BaseHolder { private int secret = 3; private static int count = 1; }
    public class Holder : BaseHolder { private string code = "a"; }
    /// <summary>
    /// `Note` is never set before writing, so D3 can check how an unset string comes back.
    /// </summary>
    public class TxtData { public int Version; public string AssetPath; public float Rate; public short Level; public string Note; }
    /// <summary>
    /// Combines a plain field, a `[NonSerialized]` field, a private `[SerializeField]` field, a
    /// Vector3 and a list for the JSON round trip in D4.
    /// </summary>
    [Serializable]
    public class JsonData { public int shown = 1; [NonSerialized] public int hidden = 2; [SerializeField] private string kept = "k"; public Vector3 pos; public List<int> list = new List<int>(); }

    public class DataTests : WorldTest
    {
        /// <summary>
        /// Builds a workbook under the temp folder with a GUID in its name so parallel runs never
        /// share a file, and returns the path for the caller to delete.
        /// </summary>
        static string WriteSheet()
        {
            string path = Path.Combine(Path.GetTempPath(), "sheet_" + Guid.NewGuid().ToString("N") + ".xlsx");
            var dt = new DataTable();
            // Columns are named A to D only to give the table four columns; `printHeader: false`
            // below keeps those names out of the sheet.
            foreach (var c in "ABCD") dt.Columns.Add(c.ToString(), typeof(object));
            // The first three rows are headers: a label row, a field-name row (the id column
            // carries extra text after a colon) and a type row. Data starts on the fourth row.
            dt.Rows.Add("编号", "名字", "力量", "开启");
            dt.Rows.Add("id:编号", "name", "power", "active");
            dt.Rows.Add("int", "string", "float", "bool");
            dt.Rows.Add(1, "sword", 1.5, 1);
            // An all-empty row between the two data rows, so readers must skip blank lines; D1
            // expects exactly two rows back.
            dt.Rows.Add(DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
            dt.Rows.Add(2, "shield", 2.5, 0);
            MiniExcel.SaveAs(path, dt, printHeader: false);
            return path;
        }

        [Fact]
        public void D1_Spreadsheet_ReadsRows_WritesRow()
        {
            string path = WriteSheet();
            // Passes the row type's full name as the second argument. The 1 and 0 in the bool
            // column must become true and false.
            var rows = ExcelHelper.GetAllRow<SheetRow>(path, typeof(SheetRow).FullName);
            Assert.Equal(new[] { "sword", "shield" }, rows.Select(r => r.name));
            Assert.Equal(1.5f, rows[0].power);
            Assert.True(rows[0].active);
            Assert.False(rows[1].active);
            // Looks up one row: 2 yields shield, and 9 matches no row and gives null instead of
            // throwing.
            Assert.Equal("shield", ExcelHelper.GetRow<SheetRow>(path, typeof(SheetRow).FullName, 2).name);
            Assert.Null(ExcelHelper.GetRow<SheetRow>(path, typeof(SheetRow).FullName, 9));

            // The object overload replaces every column of row 2, while the dictionary overload on
            // the next line changes only `name` for row 1, which is why power stays 1.5
            // afterwards.
            ExcelHelper.SetRow(path, new SheetRow { id = 2, name = "helm", power = 4, active = true }, 2);
            ExcelHelper.SetRow(path, 1, new Dictionary<string, object> { { "name", "axe" } });
            var dic = new Dictionary<int, SheetRow>();
            ((IExcelTool)new ExcelRead()).ParseExcel(path, dic);
            Assert.Equal("axe", dic[1].name);
            Assert.Equal(1.5f, dic[1].power);
            Assert.Equal("helm", dic[2].name);
            Assert.Equal(4f, dic[2].power);
            Assert.True(dic[2].active);
            File.Delete(path);
        }

        [Fact]
        public void D2_TableCells_Convert()
        {
            // Colour strings hold 0–255 channels split by the given separator, and each channel is
            // divided by 255. So 64 becomes an alpha of about 0.251.
            var orm = new Database.BaseOrm();
            Assert.Equal(new Color(1, 0, 0, 64 / 255f), orm.ConvertColor("255,0,0,64", ','));
            // A three-part colour gets alpha 1, and an empty string falls back to white instead of
            // failing.
            Assert.Equal(1f, orm.ConvertColor("255,128,0", ',').a);
            Assert.Equal(Color.white, orm.ConvertColor("", ','));
            // `ConvertColor32` returns a Color; cast back to Color32 the alpha is the 40 given,
            // and 255 when the fourth part is missing.
            Color c32 = orm.ConvertColor32("10,20,30,40", ',');
            Assert.Equal(40, ((Color32)c32).a);
            Assert.Equal(255, ((Color32)orm.ConvertColor32("10,20,30", ',')).a);
            Assert.Equal(new Vector3(1, 2, 3), orm.ConvertVector3("1,2,3", ','));
            Assert.Equal(new Vector2(4, 5), orm.ConvertVector2("4,5", ','));
        }

        [Fact]
        public void D3_KeyValueText_RoundTrips()
        {
            // The file sits in a directory with a fresh GUID name that does not exist yet, so the
            // write must create it.
            string path = Path.Combine(Path.GetTempPath(), "kv_" + Guid.NewGuid().ToString("N"), "v.txt");
            // `AssetPath` holds a slash and a colon, so the read must keep them as part of the
            // value.
            RefLineToObjectTool.WriteAnalyzeTxt(path, new TxtData { Version = 7, AssetPath = "ab/x:1", Rate = 0.5f, Level = 2 });
            string text = File.ReadAllText(path);
            // Parses both the file as written and a copy with LF-only line ends, so line-ending
            // style must not change any value.
            foreach (var back in new[] { text, text.Replace("\r\n", "\n") }.Select(t => RefLineToObjectTool.AnalyzeTxt<TxtData>(t)))
            {
                Assert.Equal(7, back.Version);
                Assert.Equal("ab/x:1", back.AssetPath);
                Assert.Equal(0.5f, back.Rate);
                Assert.Equal(2, back.Level);
                // The unset `Note` comes back as an empty string, not null.
                Assert.Equal("", back.Note);
            }
        }

        [Fact]
        public void D4_Json_RoundTrips()
        {
            // `list = { 4 }` adds to the list the field initializer already made; it does not
            // assign a new list.
            var back = JsonMa.JsonToObject<JsonData>(JsonMa.ToJson(new JsonData { shown = 5, list = { 4 } }));
            Assert.Equal(5, back.shown);
            Assert.Equal(new[] { 4 }, back.list);
        }

        [Fact]
        public void D5_ActivityTimes_ListsRangesAndSingles()
        {
            // The first three bracket groups are not used by these calls. `3-6` expands to every
            // weekday between the ends, inclusive. `3600-7200,60-120` holds second-count pairs, so
            // the first range starts at one hour and the second ends at 120 seconds.
            var limit = ActivityDateTool.GetLimitTime("[a][b][c][3-6][3600-7200,60-120]");
            Assert.Equal(new[] { 3, 4, 5, 6 }, limit.weeks);
            Assert.Equal(TimeSpan.FromHours(1), limit.limitTimes[0].startTime);
            Assert.Equal(TimeSpan.FromSeconds(120), limit.limitTimes[1].endTime);
            // A non-numeric entry such as `x` is skipped, so `1,x,3` yields only 1 and 3.
            Assert.Equal(new[] { 1, 3 }, ActivityDateTool.GetLimitTime("[a][b][c][1,x,3][1-2]").weeks);

            // `GetTime` maps weekday 7 to 0, so `1,7` gives {1, 0}. Times are single second counts
            // with `x` skipped: 60 and 3600 become one minute and one hour.
            var time = ActivityDateTool.GetTime("[a][b][c][1,7][60,x,3600]");
            Assert.Equal(new[] { 1, 0 }, time.weeks);
            Assert.Equal(new[] { TimeSpan.FromMinutes(1), TimeSpan.FromHours(1) }, time.times);
            Assert.Equal(new[] { 0 }, ActivityDateTool.GetTime("[a][b][c][7][60]").weeks);

            // Year, month and a day range in brackets become one start–end text, with the year and
            // month repeated on both sides.
            Assert.Equal("2012年9月26日-2012年9月28日", ActivityDateTool.GetSeasonTime("[2012][9][26-28]"));
        }

        [Fact]
        public void D6_StringsAndChecks()
        {
            // The key must match in full: `keys=1` is passed over for `key`, and a missing key
            // gives an empty string.
            Assert.Equal("value", StringTool.LineByKeyPair("key", new[] { "keys=1", "key=value" }));
            Assert.Equal(string.Empty, StringTool.LineByKeyPair("none", new[] { "key=value" }));
            Assert.True(StringTool.IsNumeric("-1.5"));
            Assert.False(StringTool.IsNumeric("1a"));
            // Neither checker accepts an empty string, a lone sign or a lone dot. `RegexTool`
            // still accepts a number that starts with a dot.
            Assert.DoesNotContain(new[] { "", "+", "." }, v => StringTool.IsNumeric(v) || RegexTool.IsNumeric(v));
            Assert.True(RegexTool.IsNumeric(".5"));
            // Keeps everything up to and including the last separator: `a/b/c` → `a/b/`.
            Assert.Equal("a/b/", StringTool.SubstringStart("a/b/c", "/"));
            Assert.Equal("九", StringTool.NumberToChinese(9));
            Assert.Equal("一十二", StringTool.NumberToChinese(12));
            // Covers zero-filling between place values and the ten-thousand grouping, including
            // 1005000, where a zero marker sits between the two groups.
            Assert.Equal(new[] { "二十", "一百零五", "一千零五", "一十万", "一十万零五千", "一百万", "一百万零五千", "一百一十万" }, new[] { 20, 105, 1005, 100000, 105000, 1000000, 1005000, 1100000 }.Select(StringTool.NumberToChinese));
            // Values under 10000 stay plain digits; the string overload turns 10000 into one
            // ten-thousand unit.
            Assert.Equal("9999", StringTool.FormatCopper(9999));
            Assert.Equal("1万", StringTool.FormatCopper("10000"));
            // Each 1024 step moves up one unit, always with two decimals: 1023 stays in bytes,
            // 1024 is 1.00 KB, and 1024 × 1048576 = 2^30 bytes is 1.00 GB.
            Assert.Equal("1023.00 B", StringTool.ConvertBytes(1023));
            Assert.Equal("1.00 KB", StringTool.ConvertBytes(1024));
            Assert.Equal("1.00 MB", StringTool.ConvertBytes(1048576));
            Assert.Equal("1.00 GB", StringTool.ConvertBytes(1024L * 1048576));
            Assert.True(RegexTool.IsVerify(RegexTool.ERegexVerify.Email, "a.b@c.com"));
            Assert.False(RegexTool.IsVerify(RegexTool.ERegexVerify.Email, "a@"));
            Assert.True(RegexTool.IsVerify(RegexTool.ERegexVerify.IP, "1.2.3.4"));
            // An address buried in other text fails, so the IP pattern must match the whole
            // string.
            Assert.False(RegexTool.IsVerify(RegexTool.ERegexVerify.IP, "ip 1.2.3.4 or so"));
            // Digit strings of length 15, 16, 17 and 18, then an 18-digit string with a letter
            // prefix. Only 15 and 18 pass.
            var ids = new[] { 15, 16, 17, 18 }.Select(n => new string('1', n)).Append("abc" + new string('1', 18));
            Assert.Equal(new[] { true, false, false, true, false }, ids.Select(id => RegexTool.IsVerify(RegexTool.ERegexVerify.ChinaIdentity, id)));
        }

        [Fact]
        public void D7_Random_DistinctNumbersInRange()
        {
            // Repeated 50 times because the draws are random. Asking for 3 distinct numbers from
            // [0, 3) can only give 0, 1 and 2, and [4, 9) keeps every draw between 4 and 8.
            for (int n = 0; n < 50; n++)
            {
                Assert.Equal(new[] { 0, 1, 2 }, RandomTool.GetRandomNum(3, 0, 3).OrderBy(x => x));
                Assert.All(RandomTool.GetRandomNum(3, 4, 9), x => Assert.InRange(x, 4, 8));
            }
            // Over 100 single draws from [0, 2), at least one must be 0, so the lower bound is
            // inclusive.
            Assert.Contains(Enumerable.Range(0, 100).Select(_ => RandomTool.GetRandomNum(1, 0, 2)[0]), x => x == 0);
            // `RangeHit(2)` must miss at least once in 400 calls, while 1 always hits and 0 never
            // does.
            Assert.Contains(Enumerable.Range(0, 400).Select(_ => RandomTool.RangeHit(2)), hit => !hit);
            Assert.True(RandomTool.RangeHit(1));
            Assert.False(RandomTool.RangeHit(0));
        }

        [Fact]
        public void D8_Conversions_RoundTrip()
        {
            Assert.Equal(258, TypeConvert.BytesToInt(TypeConvert.IntToBytes(258)));
            Assert.Equal(-7, TypeConvert.BytesToInt(TypeConvert.IntToBytes(-7)));
            // The bytes are most significant first: 258 = 0x0102 becomes {0, 0, 1, 2}. The -7
            // round trip above checks that the sign survives.
            Assert.Equal(new byte[] { 0, 0, 1, 2 }, TypeConvert.IntToBytes(258));
            Assert.Equal(new Vector2(1, 2), VectorTool.ToV2(new Vector3(1, 2, 3)));
            Assert.Equal(new Vector3(2, 3, 4), VectorTool.Add(new Vector3(1, 2, 3), 1));
        }

        [Fact]
        public void D9_Reflection_CloneAndFields()
        {
            var src = new Outer { level = 3, title = "t", inner = new Inner { hp = 10 } };
            var copy = RefCloneTool.CloneClass<Outer>(src);
            Assert.Equal(3, copy.level);
            Assert.Equal("t", copy.title);
            // The copy is deep: it gets its own `Inner`, so setting `src.inner.hp` to 99 leaves
            // the copy at 10.
            Assert.NotSame(src.inner, copy.inner);
            src.inner.hp = 99;
            Assert.Equal(10, copy.inner.hp);

            src.Tag = "tag";
            Assert.Equal("tag", RefCloneTool.CloneClass<Outer>(src).Tag);

            var pack = new Pack { items = { "sword", "shield" }, slots = new[] { 4, 5 }, counts = { ["gem"] = 3 } };
            var packCopy = RefCloneTool.CloneClass<Pack>(pack);
            // Changes every collection on the source after cloning: edits, adds and new keys. The
            // copy must still show the original two items, slots {4, 5} and only gem = 3.
            pack.items[0] = "axe"; pack.items.Add("bow"); pack.slots[0] = 9; pack.counts["gem"] = 7; pack.counts["ore"] = 1;
            Assert.Equal(new[] { "sword", "shield" }, packCopy.items);
            Assert.Equal(new[] { 4, 5 }, packCopy.slots);
            Assert.Equal(new Dictionary<string, int> { ["gem"] = 3 }, packCopy.counts);

            var h = new Holder();
            Assert.Equal("a", h.RefGetFieldVal("code"));
            h.RefSetFieldVal("code", "b");
            Assert.Equal("b", RefCloneTool.CloneClass<Holder>(h).RefGetFieldVal("code"));
            // `secret` is declared on `BaseHolder`, so the extra `true` argument is needed to read
            // and write it through a `Holder`.
            Assert.Equal(3, h.RefGetFieldVal("secret", true));
            h.RefSetFieldVal("secret", 8, true);
            Assert.Equal(8, h.RefGetFieldVal("secret", true));
            // Setting a field that does not exist returns null rather than throwing.
            Assert.Null(h.RefSetFieldVal("missing", 1));
            // Without the flag, the static `count` on the base type is not found; with it, the
            // returned FieldInfo reads the value 5 just set.
            Assert.Null(h.RefStaticField("count"));
            h.RefSetStaticFieldVal("count", 5, true);
            Assert.Equal(5, h.RefStaticField("count", true).GetValue(null));

            Assert.Same(typeof(Outer), AssemblyTool.SearchType(typeof(Outer).FullName));
            Assert.True(RefTools.IsSubClass<BaseHolder>(typeof(Holder)));
            // Assigning DBNull to an int field stores the type's default, 0.
            RefTools.SetFieldValue(typeof(Inner).GetField("hp"), src.inner, DBNull.Value);
            Assert.Equal(0, src.inner.hp);
        }

        [Fact]
        public void D10_SmallTools()
        {
            var root = new TreeStruct<int> { Value = 1 };
            var leaf = new TreeStruct<int> { Value = 2 };
            // `IsChildrenNull` is true before the first `AddChild`, which also sets the child's
            // `Parent`.
            Assert.True(root.IsChildrenNull());
            root.AddChild(leaf);
            Assert.Same(root, leaf.Parent);
            Assert.False(root.IsChildrenNull());

            var counter = new FloatTimeCounter();
            counter.ResetCounter();
            // Thirty simulated frames of 0.1 s each should add up to 3 s on the counter, within
            // ±0.01.
            UnityHost.Step(30, 0.1f);
            Assert.InRange(counter.GetPassTime(), 2.99f, 3.01f);

            // Both the pop-up box and `UnityPrintLog` are expected to pass their text to the Unity
            // log, where the captured `logs` list sees it.
            IPopUpBoxMa.I.Box("shown");
            Assert.Contains(logs, l => l.text.Contains("shown"));
            new UnityPrintLog().WriteLine("printed");
            Assert.Contains(logs, l => l.text.Contains("printed"));
        }
    }
}
