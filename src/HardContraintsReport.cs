/*
 * Builds a Word document that lists tasks with hard date constraints (must finish on, must start
 * on, start no later than, finish no later than), one document per input file. RunReport checks
 * the input and calls Generate for each file name. Generate opens the template, sorts tasks into
 * four dictionaries keyed by unique ID, writes a header and a summary table, then calls
 * AddTableItem for each constraint row. The Word application is held in a field, so it is started
 * once and reused by later Generate calls and by DisplayReport. Errors are caught in Generate and
 * DisplayReport and exposed through lastError instead of being thrown.
 */
using System;
using System.Collections.Generic;
using SPAInternal;
using SPACommon;
using SPACommon.Objects;
using Microsoft.Office.Interop.Word;

namespace Reports {
    public class HardContraintsReport : ISPAReport {
        private bool hadError = false;
        /// <summary>
        /// Word interop takes optional arguments as ref object, so Type.Missing and the boxed
        /// booleans below are kept as fields that can be passed by reference.
        /// </summary>
        private object missing = System.Type.Missing;
        private object otrue = true;
        private object ofalse = false;

        // create a word report
        private ReportUtils reportUtils = new ReportUtils();
        private int tableId = 1;
        /// <summary>
        /// Null until the first Generate; the same Word instance is then reused for every later
        /// document.
        /// </summary>
        private Microsoft.Office.Interop.Word._Application app;
        private string lastError = "";

    #region ISPAReport Members

        public string Id {
            get {
        	    return "{08BFEAF5-42F8-417f-89F9-E2ADED28D437}";
            }
        }

        public string ReportName {
            get {
                return "Hard Constraints Report";
            }
        }

        public string ReportDescription {
            get {
                return "A custom report that outlines hard constraints such as MFO, MSO, SNLT, FNLT.";
            }
        }

        /// <summary>
        /// Returns true without doing anything when Word was never started. Reading ActiveWindow on
        /// a Word instance the user has closed throws, and that exception becomes false plus an
        /// explanatory message.
        /// </summary>
        public bool DisplayReport() {
            bool good = true;
            try {
                if (app != null && app.ActiveWindow != null) {
                    OfficeUtils.ForceWordToForeground();
                }
            } catch (Exception ex) {
                good = false;
                lastError = ex.Message + ".  You may have already closed Microsoft Word.  To view the report, please select Analyze and save the report.";
            }
            return good;
        }

        /// <summary>
        /// Each name in inputNames must be a key of tasks whose list has at least one element,
        /// because the first task's StatusDate is read; neither lookup is caught here, so bad input
        /// throws out of this method.
        /// </summary>
        public bool RunReport(Dictionary<string, List<IBelrovelTask>> tasks, Dictionary<string, List<Score>> scores, List<string> inputNames, object data) {
            ResetError();
            string fileName = "";
            // An empty dictionary is the only early failure; with tasks present but no input
            // names, the loop below runs zero times and nothing is written.
            if (tasks.Count > 0) {
                if (inputNames.Count == 1) {
                    fileName = inputNames[0];
                } else if (inputNames.Count > 1) {
                    // With several files, every generated document carries this label instead of
                    // its own file name.
                    fileName = "Multiple files";
                } else {
                    fileName = "No files";
                }
            } else {
                lastError = "No tasks to analyze";
                return false;
            }

            foreach (string key in inputNames) {
                List<IBelrovelTask> fileTasks = tasks[key];
                // Stops at the first file whose document fails, and documents already generated
                // stay open in Word.
                if (!Generate(fileTasks, fileTasks[0].StatusDate, fileName)) {
                    return false;
                }
            }

            return !hadError;
        }

        /// <summary>
        /// Returns false with lastError set on any exception, including the ArgumentException
        /// raised when two tasks with the same constraint type share a UniqueID, since each
        /// dictionary uses Add.
        /// </summary>
        public bool Generate(List<IBelrovelTask> tasks, DateTime statusDate, string fileName) {

            Dictionary<string, IBelrovelTask> MFOTasks = new Dictionary<string, IBelrovelTask>();
            Dictionary<string, IBelrovelTask> MSOTasks = new Dictionary<string, IBelrovelTask>();
            Dictionary<string, IBelrovelTask> SNLTTasks = new Dictionary<string, IBelrovelTask>();
            Dictionary<string, IBelrovelTask> FNLTTasks = new Dictionary<string, IBelrovelTask>();

            tableId = 1;

            bool good = true;
            try {
                // open a word report
                if (app == null) {
                    app = reportUtils.StartWord();
                }
                app.Visible = true;
                if (app == null) {
                    lastError = "Error launching Microsoft Word";
                    return false;
                }
                // The template is opened read-only (third argument) and kept off the recent files
                // list (fourth), so the filled-in report cannot simply be saved back over the
                // template.
                object templatePath = System.IO.Path.Combine(Win32Helper.GetSPATemplateLocation(), "Hard Constraints Report.dot");
                Microsoft.Office.Interop.Word.Document doc = app.Documents.Open(ref templatePath, ref missing, ref otrue, ref ofalse, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing);

                // get the MFO, MSO, SNLT, FNLT tasks
                foreach (IBelrovelTask task in tasks) {
                    // Tasks with any other constraint type are left out of the report.
                    switch (task.ConstraintType) {
                        case ConstraintType.MustFinishOn:
                            MFOTasks.Add(task.UniqueID, task);
                            break;
                        case ConstraintType.MustStartOn:
                            MSOTasks.Add(task.UniqueID, task);
                            break;
                        case ConstraintType.StartNoLaterThan:
                            SNLTTasks.Add(task.UniqueID, task);
                            break;
                        case ConstraintType.FinishNoLaterThan:
                            FNLTTasks.Add(task.UniqueID, task);
                            break;
                    }
                }

                //Headers and file name
                object what = WdGoToItem.wdGoToPage;
                // Going to the last page and then to the end of the story puts the cursor after
                // all template content, so the text below is appended.
                object which = WdGoToDirection.wdGoToLast;
                doc.GoTo(ref what, ref which, ref missing, ref missing);
                object units = WdUnits.wdStory;
                doc.ActiveWindow.Selection.EndKey(ref units, ref missing);

                // add file name
                doc.ActiveWindow.Selection.TypeText("Project Filename: " + fileName);
                doc.ActiveWindow.Selection.TypeParagraph();

                // add status date
                doc.ActiveWindow.Selection.TypeText("Project Status Date:" + statusDate.ToShortDateString());
                doc.ActiveWindow.Selection.TypeParagraph();
                doc.ActiveWindow.Selection.TypeParagraph();

                // add table
                Microsoft.Office.Interop.Word.Table table = reportUtils.CreateWordTable(doc, 2, 5, WdTableFormat.wdTableFormatElegant);
                table.Rows[1].Cells[1].Range.Text = "Hard Constraint";
                table.Rows[1].Cells[2].Range.Text = "Tasks";

                // must finish on
                AddTableItem(2, table, "Must Finish On (Date)", MFOTasks, doc, true);

                // must start on
                AddTableItem(3, table, "Must Start On (Date)", MSOTasks, doc, false);

                // start no later
                AddTableItem(4, table, "Start No Later Than (Date)", SNLTTasks, doc, false);

                // finish no later
                AddTableItem(5, table, "Finish No Later Than (Date)", FNLTTasks, doc, true);

                app.Visible = true;

                OfficeUtils.ForceWordToForeground();

            } catch (Exception ex) {
                lastError = ex.Message;
                good = false;
            }
            return good;
        }

        /// <summary>
        /// Writes the label and task count into the summary row; for a non-empty group it also
        /// appends a page with a heading and a detail table, then makes the count a link to that
        /// table. Example: if MFO is empty and MSO has 3 tasks, the MSO table gets 4 rows (header,
        /// then tasks in rows 2 to 4), is bookmarked "table1", and its summary cell shows a linked
        /// "3".
        /// </summary>
        private void AddTableItem(int row, Microsoft.Office.Interop.Word.Table table, string itemName, Dictionary<string, IBelrovelTask> items, Microsoft.Office.Interop.Word.Document doc, bool useFinish) {
            table.Rows[row].Cells[1].Range.Text = itemName;
            table.Rows[row].Cells[2].Range.Text = items.Count.ToString();

            if (items.Count > 0) {
                // new page
                object units = WdUnits.wdStory;
                // Jumping to the end first puts each group's page break, heading and table after
                // everything already written, including earlier groups.
                doc.ActiveWindow.Selection.EndKey(ref units, ref missing);
                object pageBreak = WdBreakType.wdPageBreak;
                doc.ActiveWindow.Selection.Range.InsertBreak(ref pageBreak);

                doc.ActiveWindow.Selection.EndKey(ref units, ref missing);
                doc.ActiveWindow.Selection.TypeText(itemName);

                // add a table
                Microsoft.Office.Interop.Word.Table tableItem = reportUtils.CreateWordTable(doc, 4, items.Count + 1, WdTableFormat.wdTableFormatWeb1);
                // tableId advances only for groups that produce a table and is reset per document,
                // so bookmark names stay consecutive and unique within one document.
                object tableName = "table" + tableId.ToString();
                object tableRange = tableItem.Range;
                doc.Bookmarks.Add(tableName.ToString(), ref tableRange);

                // table items
                tableItem.Rows[1].Cells[1].Range.Text = "Task";
                tableItem.Rows[1].Cells[2].Range.Text = "ID";
                tableItem.Rows[1].Cells[3].Range.Text = "Unique ID";
                tableItem.Rows[1].Cells[4].Range.Text = itemName;

                int whichTask = 2;
                foreach (string key in items.Keys) {
                    IBelrovelTask task = items[key];
                    tableItem.Rows[whichTask].Cells[1].Range.Text = task.Name;
                    tableItem.Rows[whichTask].Cells[2].Range.Text = task.ID;
                    tableItem.Rows[whichTask].Cells[3].Range.Text = task.UniqueID;
                    tableItem.Rows[whichTask].Cells[4].Range.Text = useFinish ? task.Finish.ToShortDateString() : task.Start.ToShortDateString();
                    whichTask++;
                }

                object linkText = items.Count.ToString();
                // Places the hyperlink over the summary count cell, with the bookmark as its
                // sub-address and the same count as its visible text.
                doc.Hyperlinks.Add(table.Rows[row].Cells[2].Range, ref missing, ref tableName, ref missing, ref linkText, ref missing);

                tableId++;
            }
        }

        public bool HadError {
            get {
                return hadError;
            }
        }

        public string LastError {
            get {
                return lastError;
            }
        }

        public bool NeedsReportSettings {
            get {
                return false;
            }
        }

        public bool BuiltInRenderer {
            get {
                return true;
            }
        }

        public List<string> SupportedRenderers {
            get {
                return new List<string>() { "{6C818566-AED2-43eb-B7ED-43518425623C}" };
            }
        }

        /// <summary>
        /// Called at the start of each RunReport so that an error from a previous run does not
        /// carry over.
        /// </summary>
        private void ResetError() {
            this.lastError = "";
            this.hadError = false;
        }

        #endregion
    }
}
