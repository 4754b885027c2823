// Stand-in for the host program's library (SPACommon, SPACommon.Objects, SPAInternal), which the
// host hands to the report plug-ins and which can't be had here. It holds only the members that
// the reports call; Word is started in memory (see Word.cs) and "brought to the front" by writing
// its active document to standard output.
using System;
using System.Collections.Generic;
using SPACommon.Objects;
using Microsoft.Office.Interop.Word;

namespace SPACommon {
    public interface ISPAReport {
        string Id { get; }
        string ReportName { get; }
        string ReportDescription { get; }
        bool RunReport(Dictionary<string, List<IBelrovelTask>> tasks, Dictionary<string, List<Score>> scores, List<string> inputNames, object data);
        bool DisplayReport();
        bool HadError { get; }
        string LastError { get; }
        bool NeedsReportSettings { get; }
        bool BuiltInRenderer { get; }
        List<string> SupportedRenderers { get; }
    }

    public static class ReportTypeIds {
        public const string SimpleListId = "{3F2B6C1E-8D4A-4E7B-9C05-2A61D7E4B938}";
    }
}

namespace SPACommon.Objects {
    public enum ConstraintType { AsSoonAsPossible, MustFinishOn, MustStartOn, StartNoLaterThan, FinishNoLaterThan }

    public interface IBelrovelTask {
        string UniqueID { get; }
        string ID { get; }
        string Name { get; }
        DateTime Start { get; }
        DateTime Finish { get; }
        DateTime StatusDate { get; }
        ConstraintType ConstraintType { get; }
    }

    public class Score {
    }
}

namespace SPAInternal {
    public class ReportUtils {
        internal static _Application word;

        public _Application StartWord() {
            word = new _Application();
            return word;
        }

        /// <summary>Inserts the table at the document's selection; the format is the renderer's and is not kept.</summary>
        public Table CreateWordTable(Document doc, int columns, int rows, WdTableFormat format) {
            return doc.Tables.Add(doc.ActiveWindow.Selection.Range, rows, columns);
        }
    }

    public static class OfficeUtils {
        public static void ForceWordToForeground() {
            Console.Write(ReportUtils.word.ActiveWindow.Document);
        }
    }

    public static class Win32Helper {
        public static string GetSPATemplateLocation() {
            return AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
