/*
 * Shared base for results that collect log messages and error strings. Success is defined only by
 * the absence of errors, so adding any error turns WasSuccessful false.
 */
namespace CDNSync
{
    using System.Collections.Generic;

    public abstract class OperationResult
    {
        /// <summary>
        /// The lists start empty, so callers can add to them or read them without null checks.
        /// </summary>
        protected OperationResult()
        {
            LogMessages = new List<string>();
            Errors = new List<string>();
        }

        public List<string> LogMessages { get; set; }

        public List<string> Errors { get; set; }

        public bool WasSuccessful
        {
            get { return Errors.Count == 0; }
        }

        public void AddLogMessage(string message)
        {
            LogMessages.Add(message);
        }

        public void AddErrors(IEnumerable<string> errors)
        {
            Errors.AddRange(errors);
        }

        public void AddLogMessages(IEnumerable<string> messages)
        {
            LogMessages.AddRange(messages);
        }

        public void AddError(string message)
        {
            Errors.Add(message);
        }
    }
}
