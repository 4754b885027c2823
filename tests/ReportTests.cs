/*
 * Tests drive the report plug-ins through ISPAReport with in-memory task lists and compare what
 * the stub Word document writes to standard output. Output swaps Console.Out so that a run's
 * document can be captured as a string, and Run gives each input name the same five tasks with
 * fixed dates. Parallel runs are disabled because Console.Out is process-wide and ReportUtils
 * keeps Word in a static field. The host test also runs Program.Main end to end on a sample CSV
 * and a header-only file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SPACommon;
using SPACommon.Objects;
using Reports.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Reports.Tests {
    public class ReportTests {
        /// <summary>
        /// Shared by every task; expected cells use ToShortDateString, so the text follows the
        /// current culture.
        /// </summary>
        static readonly DateTime Status = new DateTime(2026, 3, 2), Start = new DateTime(2026, 4, 1), Finish = new DateTime(2026, 5, 1);

        /// <summary>
        /// Derives ID and Name from the unique ID, so "3" gives "T3" and "Task 3", matching the
        /// expected table rows.
        /// </summary>
        static Program.Task NewTask(string uniqueId, ConstraintType type) {
            return new Program.Task { UniqueID = uniqueId, ID = "T" + uniqueId, Name = "Task " + uniqueId, Start = Start, Finish = Finish, StatusDate = Status, ConstraintType = type };
        }

        /// <summary>Runs the action and returns what it wrote to standard output.</summary>
        static string Output(Action action) {
            // Console.Out is restored in finally so that a failing action doesn't leave later
            // tests writing into this buffer.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try {
                action();
            } finally {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        static bool Run(ISPAReport report, params string[] names) {
            // Each name gets its own list: MustStartOn twice (1 and 5), then StartNoLaterThan,
            // FinishNoLaterThan and AsSoonAsPossible once each, with no MustFinishOn, which is why
            // that count row expects 0 and no link.
            Dictionary<string, List<IBelrovelTask>> tasks = names.ToDictionary(name => name, name => new List<IBelrovelTask> {
                NewTask("1", ConstraintType.MustStartOn), NewTask("2", ConstraintType.StartNoLaterThan), NewTask("3", ConstraintType.FinishNoLaterThan),
                NewTask("4", ConstraintType.AsSoonAsPossible), NewTask("5", ConstraintType.MustStartOn) });
            return report.RunReport(tasks, new Dictionary<string, List<Score>>(), names.ToList(), null);
        }

        [Fact]
        public void HardConstraintsReportCountsAndListsEachType() {
            HardContraintsReport report = new HardContraintsReport();
            bool good = false;
            string document = Output(() => good = Run(report, "plan.csv"));

            Assert.True(good, report.LastError);
            string start = Start.ToShortDateString(), finish = Finish.ToShortDateString();
            // The two trailing empty strings make the text end in a newline after the last row
            // plus one for the empty final paragraph that Document keeps. Only the Finish No Later
            // Than table shows the finish date.
            Assert.Equal(string.Join(Environment.NewLine,
                "Hard Constraints Report",
                "",
                "Project Filename: plan.csv",
                "Project Status Date:" + Status.ToShortDateString(),
                "",
                "Hard Constraint | Tasks",
                "Must Finish On (Date) | 0",
                "Must Start On (Date) | 2 [link #table1]",
                "Start No Later Than (Date) | 1 [link #table2]",
                "Finish No Later Than (Date) | 1 [link #table3]",
                "[page break]",
                "Must Start On (Date)",
                "[bookmark table1]",
                "Task | ID | Unique ID | Must Start On (Date)",
                "Task 1 | T1 | 1 | " + start,
                "Task 5 | T5 | 5 | " + start,
                "[page break]",
                "Start No Later Than (Date)",
                "[bookmark table2]",
                "Task | ID | Unique ID | Start No Later Than (Date)",
                "Task 2 | T2 | 2 | " + start,
                "[page break]",
                "Finish No Later Than (Date)",
                "[bookmark table3]",
                "Task | ID | Unique ID | Finish No Later Than (Date)",
                "Task 3 | T3 | 3 | " + finish,
                "", ""), document);
        }

        [Fact]
        public void EachInputGetsItsOwnDocumentHeadedMultipleFiles() {
            string output = Output(() => Assert.True(Run(new HardContraintsReport(), "a.csv", "b.csv")));

            // Splitting on a marker gives one more piece than it has occurrences, so 3 pieces
            // means 2 documents, each titled, headed "Multiple files" and numbering its bookmarks
            // from table1.
            Assert.Equal(2, output.Split(new[] { "Hard Constraints Report" }, StringSplitOptions.None).Length - 1);
            Assert.Equal(2, output.Split(new[] { "Project Filename: Multiple files" }, StringSplitOptions.None).Length - 1);
            Assert.Equal(2, output.Split(new[] { "[bookmark table1]" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void HardConstraintsReportFailsWithoutTasksOrOnARepeatedUniqueId() {
            HardContraintsReport report = new HardContraintsReport();
            // An empty task dictionary must fail with this exact message.
            Assert.False(report.RunReport(new Dictionary<string, List<IBelrovelTask>>(), new Dictionary<string, List<Score>>(), new List<string>(), null));
            Assert.Equal("No tasks to analyze", report.LastError);

            // Two tasks share unique ID "1"; only a non-empty error is checked, not its wording.
            Dictionary<string, List<IBelrovelTask>> tasks = new Dictionary<string, List<IBelrovelTask>> {
                { "plan.csv", new List<IBelrovelTask> { NewTask("1", ConstraintType.MustFinishOn), NewTask("1", ConstraintType.MustFinishOn) } } };
            Output(() => Assert.False(report.RunReport(tasks, new Dictionary<string, List<Score>>(), new List<string> { "plan.csv" }, null)));
            Assert.NotEqual("", report.LastError);
        }

        [Fact]
        public void DisplayReportShowsTheDocumentAgain() {
            HardContraintsReport report = new HardContraintsReport();
            string document = Output(() => Run(report, "plan.csv"));

            // DisplayReport is expected to write the same document that RunReport wrote.
            Assert.Equal(document, Output(() => Assert.True(report.DisplayReport())));
        }

        [Fact]
        public void HostRunsBothReportsOnTheFilesThatHoldTasks() {
            // A header-only file yields no tasks, so Main leaves it out rather than passing it to
            // the reports.
            string empty = Path.GetTempFileName();
            File.WriteAllText(empty, "UniqueID,ID,Name,ConstraintType,Start,Finish,StatusDate\n");
            int exitCode = 1;
            // The sample path is relative to the test's working directory, four levels below the
            // repository root.
            string output = Output(() => exitCode = Program.Main(new[] { "../../../../examples/Host/sample.csv", empty }));

            File.Delete(empty);
            Assert.Equal(0, exitCode);
            Assert.Contains("Project Filename: sample.csv", output);
            Assert.Contains("Roof inspection | 3 | 103 | " + new DateTime(2026, 4, 10).ToShortDateString(), output);
            Assert.Contains("Simple List: ", output);

            // With no arguments the task dictionary is empty, so at least one report fails and
            // Main returns 1.
            Assert.Contains("Error: No tasks to analyze", Output(() => exitCode = Program.Main(new string[0])));
            Assert.Equal(1, exitCode);
        }

        [Fact]
        public void SimpleListReportLeavesDrawingToTheHost() {
            // SimpleListReport draws nothing itself, so it succeeds with no error and asks the
            // host for settings and rendering.
            SimpleListReport report = new SimpleListReport();
            Assert.True(Run(report, "plan.csv"));
            Assert.True(report.DisplayReport());
            Assert.False(report.HadError);
            Assert.Equal("", report.LastError);
            Assert.True(report.NeedsReportSettings);
            Assert.False(report.BuiltInRenderer);
        }
    }
}
