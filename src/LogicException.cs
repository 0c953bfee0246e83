/*
 * Exception type for errors in the program's own logic, with optional message.
 */
using System;

namespace PdfSafeClientGui
{
    class LogicException : Exception
    {
        public LogicException()
        {

        }

        public LogicException(string message):base(message)
        {

        }
    }
}
