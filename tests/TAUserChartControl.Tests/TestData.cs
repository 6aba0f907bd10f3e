/*
 * Builds XML rows and saves them as SystemLog.xml and InputStructure.xml in the application
 * folder, so a test can set its data before building a chart and remove it afterwards with Delete;
 * each Write call replaces its whole file.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Automation.Common;

namespace TAUserChartControl.Tests
{
    /// <summary>
    /// Writes SystemLog.xml and InputStructure.xml into the application folder, in December 2026.
    /// </summary>
    static class TestData
    {
        /// <summary>
        /// Both paths are resolved once, when the class is first used, and every method writes to
        /// or deletes these same two files.
        /// </summary>
        static readonly string SystemLog = Path.Combine(Routines.GetApplicationPath(), "SystemLog.xml");
        static readonly string InputStructure = Path.Combine(Routines.GetApplicationPath(), "InputStructure.xml");

        /// <summary>
        /// A log row of a test (.tsk, under C:\TA\Tests) or workflow (.tac, under C:\TA\WorkFlows).
        /// </summary>
        public static XElement Log(int day, string action, string fileName, string status, string resultFile = null)
        {
            // A name ending with the task-file extension goes under Tests; any other name,
            // workflow files included, goes under WorkFlows.
            string folder = fileName.EndsWith(EnvironmentVariables.EXT_TASKFILE) ? "Tests" : "WorkFlows";
            // Every row has the same time of day, so only the day tells rows apart, padded to two
            // digits (4 gives "04"); without a resultFile the path is the name's stem plus .rtf,
            // e.g. Login.tsk gives Login.rtf.
            return new XElement("Log",
                new XAttribute("Time", string.Format("2026-12-{0:00}T10:15:00", day)),
                new XAttribute("Action", action),
                new XAttribute("FileName", fileName),
                new XAttribute("FilePath", @"C:\TA\" + folder + @"\" + fileName),
                new XAttribute("Status", status),
                new XAttribute("ResultFile", resultFile ?? @"C:\TA\Results\" + Path.GetFileNameWithoutExtension(fileName) + ".rtf"));
        }

        public static void WriteSystemLog(params XElement[] rows)
        {
            new XElement("SystemLog", rows).Save(SystemLog);
        }

        /// <summary>
        /// One Run row for each day given.
        /// </summary>
        public static void WriteInputStructure(params int[] days)
        {
            // Every row names Login.tsk at the same hour, and a day given twice gives two rows.
            new XElement("InputStructure", days.Select(day => new XElement("Run",
                new XAttribute("Time", string.Format("2026-12-{0:00}T09:00:00", day)),
                new XAttribute("FileName", "Login.tsk")))).Save(InputStructure);
        }

        public static void Delete()
        {
            // File.Delete does not throw for a missing file, so Delete also works when a test
            // wrote only one of the two files.
            File.Delete(SystemLog);
            File.Delete(InputStructure);
        }
    }
}
