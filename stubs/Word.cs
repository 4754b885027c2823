// Stand-in for Microsoft Word's interop library: Word is a host program that doesn't run here.
// It keeps a document in memory with only the members that the reports and ReportUtils call, and
// ToString() writes it out: a line a paragraph, "[page break]" a line of its own, a table row a
// line with its cells between " | ", "[bookmark NAME]" where a bookmarked table starts, and a
// linked cell's text followed by "[link #NAME]". GoTo knows wdGoToPage with wdGoToLast, EndKey wdStory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Word {
    public enum WdGoToItem { wdGoToPage }
    public enum WdGoToDirection { wdGoToLast }
    public enum WdUnits { wdStory }
    public enum WdTableFormat { wdTableFormatElegant, wdTableFormatWeb1 }
    public enum WdBreakType { wdPageBreak }

    public class _Application {
        internal Document active;

        public _Application() {
            Documents = new Documents { application = this };
        }

        public bool Visible { get; set; }
        public Documents Documents { get; private set; }

        public Window ActiveWindow {
            get {
                if (active == null) {
                    throw new InvalidOperationException("No document is open");
                }
                return active.ActiveWindow;
            }
        }
    }

    public class Documents {
        internal _Application application;

        /// <summary>Opens the file named by the first argument, a line a paragraph, as the active document.</summary>
        public Document Open(ref object fileName, ref object arg2, ref object readOnly, ref object addToRecentFiles, ref object arg5,
            ref object arg6, ref object arg7, ref object arg8, ref object arg9, ref object arg10, ref object arg11, ref object arg12,
            ref object arg13, ref object arg14, ref object arg15, ref object arg16) {
            application.active = new Document(File.ReadAllText((string)fileName).Replace("\r", "").Split('\n'));
            return application.active;
        }
    }

    public class Document {
        internal static readonly object PageBreak = new object();
        // paragraphs (StringBuilder), tables and page breaks; the last one is always a paragraph
        internal readonly List<object> blocks = new List<object>();
        internal readonly Dictionary<object, string> bookmarks = new Dictionary<object, string>();

        internal Document(string[] lines) {
            blocks.AddRange(lines.Select(line => new StringBuilder(line)));
            ActiveWindow = new Window { Document = this, Selection = new Selection { document = this, paragraph = (StringBuilder)blocks[0] } };
            Bookmarks = new Bookmarks { document = this };
            Hyperlinks = new Hyperlinks();
            Tables = new Tables { document = this };
        }

        public Window ActiveWindow { get; private set; }
        public Bookmarks Bookmarks { get; private set; }
        public Hyperlinks Hyperlinks { get; private set; }
        public Tables Tables { get; private set; }

        /// <summary>The start of the last page.</summary>
        public Range GoTo(ref object what, ref object which, ref object count, ref object name) {
            return new Range { document = this, start = blocks[blocks.LastIndexOf(PageBreak) + 1] };
        }

        /// <summary>Ends the paragraph at offset and returns the paragraph that holds the rest.</summary>
        internal StringBuilder Split(StringBuilder paragraph, int offset) {
            StringBuilder rest = new StringBuilder(paragraph.ToString(offset, paragraph.Length - offset));
            paragraph.Length = offset;
            blocks.Insert(blocks.IndexOf(paragraph) + 1, rest);
            return rest;
        }

        /// <summary>Puts a table or page break at the offset, splitting the paragraph unless it is at its start.</summary>
        internal void Insert(object block, StringBuilder paragraph, int offset) {
            if (offset > 0) {
                paragraph = Split(paragraph, offset);
            }
            blocks.Insert(blocks.IndexOf(paragraph), block);
        }

        public override string ToString() {
            StringBuilder text = new StringBuilder();
            foreach (object block in blocks) {
                string name;
                if (bookmarks.TryGetValue(block, out name)) {
                    text.AppendLine("[bookmark " + name + "]");
                }
                Table table = block as Table;
                if (block == PageBreak) {
                    text.AppendLine("[page break]");
                } else if (table != null) {
                    foreach (Row row in table.Rows.items) {
                        text.AppendLine(string.Join(" | ", row.Cells.items.Select(cell => cell.Range.Text + (cell.Range.link == null ? "" : " [link " + cell.Range.link + "]"))));
                    }
                } else {
                    text.AppendLine(block.ToString());
                }
            }
            return text.ToString();
        }
    }

    public class Window {
        public Document Document { get; internal set; }
        public Selection Selection { get; internal set; }
    }

    public class Selection {
        internal Document document;
        internal StringBuilder paragraph;
        internal int offset;

        public Range Range {
            get {
                return new Range { document = document, start = paragraph, offset = offset };
            }
        }

        public void EndKey(ref object unit, ref object extend) {
            paragraph = (StringBuilder)document.blocks[document.blocks.Count - 1];
            offset = paragraph.Length;
        }

        public void TypeText(string text) {
            paragraph.Insert(offset, text);
            offset += text.Length;
        }

        public void TypeParagraph() {
            paragraph = document.Split(paragraph, offset);
            offset = 0;
        }
    }

    public class Range {
        internal Document document;
        internal object start;
        internal int offset;
        internal string link;

        public string Text { get; set; }

        public void InsertBreak(ref object type) {
            document.Insert(Document.PageBreak, (StringBuilder)start, offset);
        }
    }

    public class Bookmarks {
        internal Document document;

        public void Add(string name, ref object range) {
            document.bookmarks[((Range)range).start] = name;
        }
    }

    public class Hyperlinks {
        /// <summary>Links the anchor to address#subAddress; Type.Missing stands for an argument not given.</summary>
        public void Add(object anchor, ref object address, ref object subAddress, ref object screenTip, ref object textToDisplay, ref object target) {
            Range range = (Range)anchor;
            range.link = address as string + (subAddress is string ? "#" + subAddress : "");
            if (textToDisplay is string) {
                range.Text = (string)textToDisplay;
            }
        }
    }

    public class Tables {
        internal Document document;

        public Table Add(Range range, int numRows, int numColumns) {
            Table table = new Table();
            table.Range = new Range { document = document, start = table };
            table.Rows = new Collection<Row>(Enumerable.Range(0, numRows).Select(i => new Row { Cells = new Collection<Cell>(Enumerable.Range(0, numColumns).Select(j => new Cell())) }));
            document.Insert(table, (StringBuilder)range.start, range.offset);
            return table;
        }
    }

    /// <summary>Rows or cells, counted from 1.</summary>
    public class Collection<T> {
        internal readonly List<T> items;

        internal Collection(IEnumerable<T> items) {
            this.items = items.ToList();
        }

        public T this[int index] {
            get {
                return items[index - 1];
            }
        }
    }

    public class Table {
        public Range Range { get; internal set; }
        public Collection<Row> Rows { get; internal set; }
    }

    public class Row {
        public Collection<Cell> Cells { get; internal set; }
    }

    public class Cell {
        public Range Range { get; } = new Range();
    }
}
