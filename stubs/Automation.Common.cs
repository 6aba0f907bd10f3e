// Stand-in for the Automation.Common library of the host tool: logging, paths, file extensions
// and error codes, as the chart control calls them.
using System;
using System.IO;

namespace Automation.Common
{
    public static class Log
    {
        public enum Modules { Unknown, Libraries, KAEvents }

        public enum LogTypes { error, Error, Exception }

        /// <summary>
        /// Appends one line to TAChartControl.log in the application folder.
        /// </summary>
        public static void Write(Modules module, LogTypes type, string source, string text, Exception exception)
        {
            try
            {
                File.AppendAllText(Path.Combine(Routines.GetApplicationPath(), "TAChartControl.log"),
                    string.Format("{0:s}\t{1}\t{2}\t{3}\t{4}\t{5}{6}", DateTime.Now, module, type, source, text,
                    exception == null ? "" : exception.ToString().Replace(Environment.NewLine, " "), Environment.NewLine));
            }
            catch (IOException)
            {
            }
        }
    }

    public static class Routines
    {
        /// <summary>
        /// The running application's base directory, without a trailing separator.
        /// </summary>
        public static string GetApplicationPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
        }

        public static string GetProductTitle()
        {
            return "Test Automation";
        }
    }

    public static class EnvironmentVariables
    {
        /// <summary>Extension of test files.</summary>
        public const string EXT_TASKFILE = ".tsk";
        /// <summary>Extension of workflow files.</summary>
        public const string EXT_TACAPTURE = ".tac";
    }

    public enum ErrCode
    {
        UnexpectedError,
        HRA0166,
        ERR_ROI_GENERATE_CHART,
        ERR_ROI_DATE_CHECK,
        ERR_DATA_SOURCE_NOT_PROVIDED,
    }
}
