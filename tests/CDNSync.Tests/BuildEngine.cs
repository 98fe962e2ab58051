/*
 * Stands in for MSBuild's build engine in the tests. Each error and message a task logs is
 * appended to a list that the tests read after Execute, while warnings and custom events are
 * dropped.
 */
namespace CDNSync.Tests
{
    using System.Collections;
    using System.Collections.Generic;
    using Microsoft.Build.Framework;

    /// <summary>
    /// Records what a task logs, as MSBuild's engine would receive it.
    /// </summary>
    public class BuildEngine : IBuildEngine
    {
        public List<BuildMessageEventArgs> Messages { get; } = new List<BuildMessageEventArgs>();

        public List<BuildErrorEventArgs> Errors { get; } = new List<BuildErrorEventArgs>();

        public bool ContinueOnError => false;

        public int LineNumberOfTaskNode => 0;

        public int ColumnNumberOfTaskNode => 0;

        public string ProjectFileOfTaskNode => "sync.proj";

        public void LogErrorEvent(BuildErrorEventArgs e) => Errors.Add(e);

        public void LogMessageEvent(BuildMessageEventArgs e) => Messages.Add(e);

        /// <summary>
        /// Warnings are discarded, so no test can assert on them.
        /// </summary>
        public void LogWarningEvent(BuildWarningEventArgs e)
        {
        }

        public void LogCustomEvent(CustomBuildEventArgs e)
        {
        }

        /// <summary>
        /// Builds nothing and reports failure for any project it is asked to build.
        /// </summary>
        public bool BuildProjectFile(string projectFileName, string[] targetNames, IDictionary globalProperties, IDictionary targetOutputs) => false;
    }
}
