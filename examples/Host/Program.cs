// Example host: does the host program's part for the report plug-ins, and no more. It reads each
// schedule file named on the command line and runs each report on them through ISPAReport.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SPACommon;
using SPACommon.Objects;

namespace Reports.Host {
    public class Program {
        public class Task : IBelrovelTask {
            public string UniqueID { get; set; }
            public string ID { get; set; }
            public string Name { get; set; }
            public DateTime Start { get; set; }
            public DateTime Finish { get; set; }
            public DateTime StatusDate { get; set; }
            public ConstraintType ConstraintType { get; set; }
        }

        static DateTime Date(string text) {
            return DateTime.ParseExact(text, "yyyy-MM-dd", null);
        }

        /// <summary>
        /// Each file is a CSV schedule with the header UniqueID,ID,Name,ConstraintType,Start,Finish,StatusDate.
        /// A file with no tasks is left out, since the reports read the status date from the first task.
        /// </summary>
        public static int Main(string[] args) {
            Dictionary<string, List<IBelrovelTask>> tasks = new Dictionary<string, List<IBelrovelTask>>();
            List<string> inputNames = new List<string>();
            foreach (string file in args) {
                List<IBelrovelTask> fileTasks = File.ReadAllLines(file).Skip(1).Select(line => line.Split(',')).Select(field => (IBelrovelTask)new Task {
                    UniqueID = field[0], ID = field[1], Name = field[2], ConstraintType = (ConstraintType)Enum.Parse(typeof(ConstraintType), field[3]),
                    Start = Date(field[4]), Finish = Date(field[5]), StatusDate = Date(field[6]) }).ToList();
                string name = Path.GetFileName(file);
                if (fileTasks.Count > 0) {
                    tasks[name] = fileTasks;
                    inputNames.Add(name);
                }
            }

            int exitCode = 0;
            foreach (ISPAReport report in new ISPAReport[] { new HardContraintsReport(), new SimpleListReport() }) {
                Console.WriteLine(report.ReportName + ": " + report.ReportDescription);
                if (!report.RunReport(tasks, new Dictionary<string, List<Score>>(), inputNames, null) || !report.DisplayReport()) {
                    Console.WriteLine("Error: " + report.LastError);
                    exitCode = 1;
                }
            }
            return exitCode;
        }
    }
}
