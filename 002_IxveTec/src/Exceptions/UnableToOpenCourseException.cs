/*
 * Signals that the requested book cannot be opened, with a fixed Russian message.
 */
using System;

namespace IxveTec.Exceptions
{
    public class UnableToOpenCourseException: Exception
    {
        public UnableToOpenCourseException()
            : base("Невозможно открыть указанную книгу!")
        {

        }
    }
}
