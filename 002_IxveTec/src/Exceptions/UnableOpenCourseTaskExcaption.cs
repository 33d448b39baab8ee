/*
 * Signals that the requested task cannot be reached, with a fixed Russian message.
 */
using System;

namespace IxveTec.Exceptions
{
    public class UnableOpenCourseTaskExcaption: Exception
    {
        public UnableOpenCourseTaskExcaption()
            : base("Невозможно перейти к указанному заданию!")
        {}
    }
}
