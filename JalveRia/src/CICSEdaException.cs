/*
 * Exception that carries a stack trace and HResult passed in as values, and returns that given
 * text from StackTrace in place of its own.
 */
using System;

namespace JalveRia
{
    public class CICSEdaException : Exception
    {
        string oldStackTrace;

        public CICSEdaException(string message, string stackTrace, int hResult) : base(message)
        {
            oldStackTrace = stackTrace;
            HResult = hResult;
        }

        public override string StackTrace
        {
            get
            {
                return oldStackTrace;
            }
        }
    }
}
