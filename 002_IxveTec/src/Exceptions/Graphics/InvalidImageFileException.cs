/*
 * Image file exception that may wrap a cause; passing a null message leaves .NET's default
 * exception message in place.
 */
using System;

namespace IxveTec.Exceptions.Graphics
{
    public class InvalidImageFileException : Exception
    {
        public InvalidImageFileException()
        {}
        public InvalidImageFileException(Exception innerException)
            :base(null, innerException)
        {}
    }
}
